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
    }
}
