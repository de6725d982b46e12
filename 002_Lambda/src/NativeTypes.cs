using System.Runtime.InteropServices;

// The native types that Module's declarations point at. Managed code only passes pointers to them,
// except std.f, a libstdc++ std::string (32 bytes on x86_64 and arm64) that Parser.Parse and
// Module.fg keep on their stack. The LambdaEq nodes are those of native/Parser.cpp.
namespace std
{
    [StructLayout(LayoutKind.Sequential, Size = 32)]
    internal struct f { }

    internal struct c { }
    internal struct e { }
    internal struct i { }
    internal struct j { }
    internal struct l { internal struct sentry { } }
    internal struct m { internal struct sentry { } }
    internal struct n { internal struct sentry { } }
    internal struct o { internal struct sentry { } }
    internal struct q { }
    internal struct s { }
    internal struct z { }
    internal struct ae { }
    internal struct af { }
    internal struct _Lockit { }
    internal struct ios_base { }
    internal struct locale { internal struct facet { } internal struct id { } }
}

namespace LambdaEq
{
    internal struct EqNode { }
    internal struct EqElement { }
    internal struct EqLiteral { }
    internal struct EqSimpleSymbol { }
    internal struct EqCompoundSymbol { }
    internal struct EqSequence { }
    internal struct EqParam { }
}

internal struct _s__ThrowInfo { }
internal struct bad_cast { }
