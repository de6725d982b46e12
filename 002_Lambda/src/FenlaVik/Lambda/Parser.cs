using FenlaVik.Lambda.Semantics;

namespace FenlaVik.Lambda
{
    /// <summary>
    /// Host calls InitParser before any parsing and TerminateParser after all parsing.
    /// </summary>
    public class Parser
    {
        public static void InitParser()
        {
            // Starts native runtime support; must precede any parse call.
            Module.__crt_dll_initialize();
        }

        public static void TerminateParser()
        {
            // Shuts down native runtime support; no parsing may follow this.
            Module.__crt_dll_terminate();
        }

        /// <summary>
        /// Parses the text into its tree. The text crosses to the native parser in a std::string on
        /// the stack, and the native tree is freed once converted.
        /// </summary>
        public static unsafe EqExpression Parse(string strText)
        {
            std.f text;
            Module.gf(&text);
            Module.MarshalString(strText, &text);
            void* parser = Module.ParseEquation(&text);
            EqExpression root = Module.fd(Module.GetRootNode(parser));
            Module.DestroyParser(parser);
            Module.gd(&text);
            return root;
        }
    }
}
