namespace RalbeVex.Public
{
    public static class AY_Backdoor
    {
        /// <summary>
        /// The framework's shared cheat commands; this game defines none.
        /// </summary>
        public static bool DealCommand(string code)
        {
            return false;
        }
    }
}
