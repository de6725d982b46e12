/*
 * Connects managed code to a native equation parser and turns the parser's native node tree into
 * managed Eq objects. Most of the class declares native entry points; the managed methods convert
 * a string for a native call, read a flag byte from sentry structs, and walk the tree. fd hands
 * the root to fe, which walks a sequence and passes each node to ff; ff dispatches on iw to fg or
 * fi; fi dispatches on iv to the table builders fj, fk and fl (through fm and fn), or fills an
 * EqCompound by recursing into fe. Every value is read through native pointers during the walk, so
 * the native nodes must stay alive until fd returns.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using FenlaVik.Lambda.Semantics;

internal partial class Module
{
    /// <summary>
    /// Every declaration here carries PreserveSig, so the native return value comes back as is
    /// rather than being turned into an exception from an HRESULT. SuppressUnmanagedCodeSecurity
    /// skips the permission stack walk on each call where code access security is enforced.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void fo(std.s* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.s* fp(std.af* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void fq(std.q* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.q* fr(std.ae* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void fs(std.s* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void ft(std.q* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void fu(std._Lockit* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void fv(std.locale.facet* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void fw(std.locale.facet* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void _CxxThrowException(void* p0, _s__ThrowInfo* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern bad_cast* fx(bad_cast* p0, sbyte* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint fy(std.locale.facet** p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.locale.facet* fz(std.locale* p0, uint p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint ga(std.locale.id* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std._Lockit* gb(std._Lockit* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint gc(std.locale.facet** p0);

    /// <summary>
    /// Unlike the declarations before it, this one names the Lambda library through DllImport. With
    /// no EntryPoint given, the runtime looks the function up by the method name gd at the first
    /// call. fg calls gd on its stack std.f once the literal's text has been copied out.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void gd(std.f* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* ge(std.f* p0, std.f* p1);

    /// <summary>
    /// gf has three overloads here and one more further down that takes a single argument; the
    /// compiler picks one from the argument types at each call site.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* gf(std.f* p0, std.f* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* gf(std.f* p0, sbyte* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* gf(std.f* p0, uint p1, sbyte p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* ge(std.f* p0, sbyte* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* ge(std.f* p0, sbyte p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void gg(std.z* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.z* gh(std.z* p0, std.z* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.z* gi(std.z* p0, std.z* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.z* gi(std.z* p0, ushort* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.z* gi(std.z* p0, uint p1, ushort p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.z* gh(std.z* p0, ushort* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.z* gh(std.z* p0, ushort p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.l* gj(std.l* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.l* gk(std.af* p0);

    /// <summary>
    /// MarshalAs U1 reads the result as a single byte. The default bool marshaling would read a
    /// four-byte value, and the upper bytes could then turn a false into true.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe extern bool gl(std.ios_base* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void gm(std.l* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static extern bool gn();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe extern bool go(std.n* p0, bool p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe extern bool gp(std.o* p0, bool p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.m* gq(std.m* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.m* gr(std.ae* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void gs(std.m* p0);

    /// <summary>
    /// There are two overloads of gt, one with an int second argument and one without; calls are
    /// told apart by argument count.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int gt(std.ios_base* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void __CxxUnregisterExceptionObject(void* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void gu(std.ae* p0, int p1, bool p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int __CxxRegisterExceptionObject(void* p0, void* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int gv(std.q* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* gw(std.f* p0, uint p1, sbyte p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern sbyte gx(int* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe extern bool gy(std.i* p0, short p1, sbyte p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe extern bool gz(int* p0, int* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ha();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int hb(std.q* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint hc(std.f* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int gt(std.ios_base* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* hd(std.f* p0, uint p1, uint p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void he(std.locale* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.locale* hf(std.ios_base* p0, std.locale* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int __CxxDetectRethrow(void* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int __CxxExceptionFilter(void* p0, void* p1, int p2, void* p3);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint hg(std.f* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int hh(std.q* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int hi(sbyte* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern sbyte* hj(std.f* p0, uint p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern sbyte hk(std.ae* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int hl(std.q* p0, sbyte p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int hm(std.ios_base* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void hn(std.af* p0, int p1, bool p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort ho(std.s* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.z* hp(std.z* p0, uint p1, ushort p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort hq(ushort* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe extern bool hr(std.j* p0, short p1, ushort p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe extern bool hs(ushort* p0, ushort* p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ushort ht();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort hu(std.s* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint hv(std.z* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.z* hw(std.z* p0, uint p1, uint p2);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern uint hx(std.z* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort hy(std.s* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort hz(ushort* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort* ia(std.z* p0, uint p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort ib(std.af* p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort ic(std.s* p0, ushort p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern sbyte ie(std.ae* p0, sbyte p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern ushort ig(std.af* p0, sbyte p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int _DllMainCRTStartup(void* p0, uint p1, void* p2);

    /// <summary>
    /// Parser.InitParser and TerminateParser call these: they set up and free the keyword tables
    /// that the native parser keeps between parses.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __crt_dll_initialize();

    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __crt_dll_terminate();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int InterlockedExchange(int* p0, int p1);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint GetCurrentThreadId();

    /// <summary>
    /// MarshalString calls ih with the caller's std.f and a freshly allocated ANSI buffer. That
    /// buffer is freed as soon as ih returns, so ih must be done with it by then.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* ih(std.f* p0, sbyte* p1);

    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void DestroyParser(void* p0);

    /// <summary>
    /// Its result has the EqSequence pointer type that fd accepts.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern LambdaEq.EqSequence* GetRootNode(void* p0);

    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern void* ParseEquation(std.f* p0);

    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SpecialName]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* gf(std.f* p0);

    /// <summary>
    /// fe and fn call ij once per sequence and then ii repeatedly until it returns null. ii is
    /// passed only the sequence, never the previous element, so the position it advances from is
    /// not held by the managed loop.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern LambdaEq.EqElement* ii(LambdaEq.EqSequence* p0);

    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern LambdaEq.EqElement* ij(LambdaEq.EqSequence* p0);

    /// <summary>
    /// fe compares this result with 1 to decide whether to return the sequence's first element on
    /// its own instead of an EqSequence.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int ik(LambdaEq.EqSequence* p0);

    /// <summary>
    /// Every managed node built in this class gets im's result as its second-to-last position
    /// argument and il's just after it, both read from the node being converted.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int il(LambdaEq.EqNode* p0);

    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int im(LambdaEq.EqNode* p0);

    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern sbyte* io(std.f* p0);

    /// <summary>
    /// fg passes an uninitialised stack std.f as the second argument and afterwards reads it with
    /// io and releases it with gd.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern std.f* ip(LambdaEq.EqLiteral* p0, std.f* p1);

    /// <summary>
    /// fh, ff and fn cast this result directly to SymbolType without range checks, so any value
    /// passes through unchanged.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int iq(LambdaEq.EqSimpleSymbol* p0);

    /// <summary>
    /// fi, fj, fk and fm call ir with indexes from 0 up to one less than it's result. They cast the
    /// returned parameter to EqSequence, or read its first element with ij.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern LambdaEq.EqParam* ir(LambdaEq.EqCompoundSymbol* p0, int p1);

    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int it(LambdaEq.EqCompoundSymbol* p0);

    /// <summary>
    /// fi stores this result in KeywordLen, but only on the EqCompound path; table results never
    /// receive it.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int iu(LambdaEq.EqCompoundSymbol* p0);

    /// <summary>
    /// fi switches on this result; in the default case it also casts the same value straight to
    /// CompoundType.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int iv(LambdaEq.EqCompoundSymbol* p0);

    /// <summary>
    /// ff and fn recognise only 1, 2 and 3 from this result. Any other value makes the element
    /// null.
    /// </summary>
    [DllImport("Lambda")]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    public static unsafe extern int iw(LambdaEq.EqNode* p0);

    /// <summary>
    /// Returns target as given; other is never read, so nothing is copied into target and callers
    /// get back the pointer they passed in.
    /// </summary>
    [SpecialName]
    public static unsafe std.c* dz(std.c* target, std.c* other)
    {
        return target;
    }

    /// <summary>
    /// As with dz, target comes back unchanged and other is not read.
    /// </summary>
    [SpecialName]
    public static unsafe std.e* ea(std.e* target, std.e* other)
    {
        return target;
    }

    /// <summary>
    /// Reads the single byte four bytes past the start of the sentry and treats any non-zero value
    /// as true. For example, a byte of 1 gives true and 0 gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool ed(std.l.sentry* sentry)
    {
        // The pointer is turned into a long before adding 4, so the offset is counted in bytes.
        // Adding 4 to the typed sentry pointer instead would move by four whole sentry sizes.
        return *(sbyte*)((long)(IntPtr)sentry + 4L) != 0;
    }

    /// <summary>
    /// Same byte-at-offset-4 test as ed, applied to the std.n sentry; all four of these helpers
    /// assume the flag sits at that offset in each sentry type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool ef(std.n.sentry* sentry)
    {
        return *(sbyte*)((long)(IntPtr)sentry + 4L) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool ei(std.o.sentry* sentry)
    {
        return *(sbyte*)((long)(IntPtr)sentry + 4L) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public static unsafe bool eq(std.m.sentry* sentry)
    {
        return *(sbyte*)((long)(IntPtr)sentry + 4L) != 0;
    }

    /// <summary>
    /// Copies a managed string into native memory as a null-terminated ANSI string, hands it to ih
    /// together with sstrOutput, and then frees the copy.
    /// </summary>
    public static unsafe void MarshalString(String strInput, std.f* sstrOutput)
    {
        sbyte* input;
        // StringToHGlobalAnsi allocates a new unmanaged buffer and converts through the system
        // ANSI code page. Characters that code page lacks do not survive the conversion.
        IntPtr hGlobal = Marshal.StringToHGlobalAnsi(strInput);
        input = (sbyte*)hGlobal.ToPointer();
        ih(sstrOutput, input);
        IntPtr ptr2 = IntPtr.Zero;
        // ptr2 is rebuilt from input, so it holds the same address that StringToHGlobalAnsi
        // returned, and FreeHGlobal releases exactly that block.
        ptr2 = new IntPtr(input);
        Marshal.FreeHGlobal(ptr2);
    }

    /// <summary>
    /// Converts the root sequence by passing it straight to fe; the result is whatever fe builds,
    /// either a single element or an EqSequence.
    /// </summary>
    public static unsafe EqExpression fd(LambdaEq.EqSequence* peqEquation)
    {
        return fe(peqEquation);
    }

    /// <summary>
    /// Turns a native sequence into managed form, recursing through ff for each element. A sequence
    /// for which ik returns 1 collapses to its first element, which is why the return type is
    /// EqExpression rather than EqSequence.
    /// </summary>
    public static unsafe EqExpression fe(LambdaEq.EqSequence* peq)
    {
        LambdaEq.EqElement* peq2;
        EqElement element;
        // The sequence is built before the ik check, so im and il are called even when the early
        // return below discards it.
        EqSequence sequence = new EqSequence(im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq));
        if (ik(peq) == 1)
        {
            // In this early return the element is not wrapped, so the positions of the enclosing
            // sequence are dropped. If ff does not recognise the node type, fe returns null here.
            return ff(ij(peq));
        }
        peq2 = ij(peq);
        // An empty sequence, where ij returns null, yields an EqSequence with no elements.
        if (peq2 != null)
        {
            do
            {
                element = ff(peq2);
                // ff returns null for node types it does not recognise, and the null is still
                // added, so Elements can hold null entries.
                sequence.Elements.Add(element);
                peq2 = ii(peq);
            }
            while (peq2 != null);
        }
        return sequence;
    }

    /// <summary>
    /// Dispatches a native element on iw's result: 1 goes to fg, 2 builds an EqSymbol inline with
    /// the same arguments fh uses, and 3 goes to fi.
    /// </summary>
    public static unsafe EqElement ff(LambdaEq.EqElement* peq)
    {
        int type = iw((LambdaEq.EqNode*)peq);
        switch (type)
        {
            case 1:
                return fg((LambdaEq.EqLiteral*)peq);

            case 2:
                return new EqSymbol((SymbolType)iq((LambdaEq.EqSimpleSymbol*)peq), im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq));

            case 3:
                return fi((LambdaEq.EqCompoundSymbol*)peq);
        }
        // Unrecognised node types give null rather than an exception; fe and callers of fe receive
        // that null.
        return null;
    }

    /// <summary>
    /// The literal's text is copied into a std::string on the stack by ip, read through io and
    /// destroyed by gd; the positions come from im and il, as in fh.
    /// </summary>
    public static unsafe EqLiteral fg(LambdaEq.EqLiteral* peq)
    {
        std.f text;
        ip(peq, &text);
        EqLiteral literal = new EqLiteral(new String(io(&text)), im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq));
        gd(&text);
        return literal;
    }

    /// <summary>
    /// Builds a symbol from iq's result cast to SymbolType plus the node's im and il values. It
    /// takes the same arguments as the inline case 2 in ff and fn.
    /// </summary>
    public static unsafe EqSymbol fh(LambdaEq.EqSimpleSymbol* peq)
    {
        return new EqSymbol((SymbolType)iq(peq), im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq));
    }

    /// <summary>
    /// Converts a compound node by iv's result. 0x7d0, 0x7d1, 0x7d2 and 0x7d7 return tables
    /// immediately, so they skip the Components loop and KeywordLen. 0x7d4 to 0x7d6 become an Array
    /// compound, and every other value, 0x7d3 included, is cast straight to CompoundType.
    /// </summary>
    public static unsafe EqElement fi(LambdaEq.EqCompoundSymbol* peq)
    {
        EqCompound compound;
        int compoundType = iv(peq);
        switch (compoundType)
        {
            case 0x7d0:
                return fl(peq);

            case 0x7d1:
                return fk(peq);

            case 0x7d2:
                return fj(peq);

            case 0x7d4:
            case 0x7d5:
            case 0x7d6:
                // The parameter count from it is passed to the constructor. The loop below writes
                // Components by index up to that count minus one, so the two must agree.
                compound = new EqCompound(CompoundType.Array, im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq), it(peq));
                break;

            // This reuses the same row-per-parameter layout as 0x7d1 and only changes the table
            // type to Lines afterwards. Setting Type before calling fk would have nothing to apply
            // to.
            case 0x7d7:
                {
                    EqTable table = fk(peq);
                    table.Type = EqTableType.Lines;
                    return table;
                }

            default:
                // iv is called a second time here instead of reusing compoundType; both calls must
                // return the same value for the cast to match the case chosen.
                compound = new EqCompound((CompoundType)iv(peq), im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq), it(peq));
                break;
        }
        // Each parameter is converted through fe, so a component is either a single element or an
        // EqSequence. For example, if it returns 3, the loop fills Components[0], [1] and [2], and
        // with 0 it fills nothing.
        int index = 0;
        if (index < it(peq))
        {
            do
            {
                // Components is written by index rather than with Add, so it must already have a
                // slot at every index below it's result.
                compound.Components[index] = fe((LambdaEq.EqSequence*)ir(peq, index));
                index++;
            }
            while (index < it(peq));
        }
        // KeywordLen is set only after all components are filled; the table cases returned earlier
        // and never reach this line.
        compound.KeywordLen = iu(peq);
        return compound;
    }

    /// <summary>
    /// Builds a table with one row per parameter. Each row comes from fm applied to the parameter's
    /// first element, cast to a compound symbol. Any later elements in a parameter are not read, so
    /// that first element must be a compound node.
    /// </summary>
    public static unsafe EqTable fj(LambdaEq.EqCompoundSymbol* peq)
    {
        int index = 0;
        EqTable table = new EqTable(im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq));
        if (0 < it(peq))
        {
            do
            {
                LambdaEq.EqParam* param = ir(peq, index);
                // ij is given the parameter itself, cast to a sequence; only the element it
                // returns is used for the row.
                table.Rows.Add(fm((LambdaEq.EqCompoundSymbol*)ij((LambdaEq.EqSequence*)param)));
                index += 1;
            }
            while (index < it(peq));
        }
        return table;
    }

    /// <summary>
    /// Builds a table with one row per parameter, and each row holds exactly one cell. The row
    /// takes its positions from the parameter node, while the cell is built by fn over the whole
    /// parameter sequence. fi also uses this layout for 0x7d7 before switching the type to Lines.
    /// </summary>
    public static unsafe EqTable fk(LambdaEq.EqCompoundSymbol* peq)
    {
        LambdaEq.EqParam* peq2;
        EqTableRow row;
        int index = 0;
        EqTable table = new EqTable(im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq));
        if (0 < it(peq))
        {
            do
            {
                peq2 = ir(peq, index);
                row = new EqTableRow(im((LambdaEq.EqNode*)peq2), il((LambdaEq.EqNode*)peq2));
                // The parameter is passed to fn as a sequence, so all of its elements end up in
                // this single cell.
                row.Cells.Add(fn((LambdaEq.EqSequence*)peq2));
                table.Rows.Add(row);
                index += 1;
            }
            while (index < it(peq));
        }
        return table;
    }

    /// <summary>
    /// Treats the whole compound as one row: the table gets a single row from fm, with one cell per
    /// parameter. The table and the row both take their positions from the same compound node.
    /// </summary>
    public static unsafe EqTable fl(LambdaEq.EqCompoundSymbol* peq)
    {
        EqTable table = new EqTable(im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq));
        table.Rows.Add(fm(peq));
        return table;
    }

    /// <summary>
    /// Builds one row whose cells are the compound's parameters in index order, each converted by
    /// fn. The row's positions come from the compound node, not from its parameters.
    /// </summary>
    public static unsafe EqTableRow fm(LambdaEq.EqCompoundSymbol* peq)
    {
        int index = 0;
        EqTableRow row = new EqTableRow(im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq));
        if (0 < it(peq))
        {
            do
            {
                LambdaEq.EqParam* param = ir(peq, index);
                row.Cells.Add(fn((LambdaEq.EqSequence*)param));
                index += 1;
            }
            while (index < it(peq));
        }
        return row;
    }

    /// <summary>
    /// Builds a table cell from every element of a sequence in order, using the same 1, 2 and 3
    /// dispatch as ff. Unlike fe, it never collapses a one-element sequence, so a cell always keeps
    /// its element list.
    /// </summary>
    public static unsafe EqTableCell fn(LambdaEq.EqSequence* peq)
    {
        LambdaEq.EqElement* peq2;
        EqElement element;
        int nodeType;
        EqTableCell cell = new EqTableCell(im((LambdaEq.EqNode*)peq), il((LambdaEq.EqNode*)peq));
        peq2 = ij(peq);
        if (peq2 != null)
        {
            do
            {
                nodeType = iw((LambdaEq.EqNode*)peq2);
                switch (nodeType)
                {
                    case 1:
                        element = fg((LambdaEq.EqLiteral*)peq2);
                        break;

                    case 2:
                        element = new EqSymbol((SymbolType)iq((LambdaEq.EqSimpleSymbol*)peq2), im((LambdaEq.EqNode*)peq2), il((LambdaEq.EqNode*)peq2));
                        break;

                    case 3:
                        element = fi((LambdaEq.EqCompoundSymbol*)peq2);
                        break;

                    // Unrecognised node types are stored as null entries in Elements rather than
                    // skipped, so the cell keeps one entry per native element.
                    default:
                        element = null;
                        break;
                }
                cell.Elements.Add(element);
                // As in fe, the next element comes from ii called on the sequence, and the loop
                // ends when ii returns null.
                peq2 = ii(peq);
            }
            while (peq2 != null);
        }
        return cell;
    }
}
