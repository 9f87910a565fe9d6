namespace VeltaTro
{
    public sealed unsafe partial class Functions
    {
        // the library's start-up call, made by the programs for each library they use; VeltaTro keeps no state
        public static void __n9f7b49565799606c48825301()
        {
        }

        public static void* TreeView_GetSelection(void* hwnd)
        {
            void* result = TreeView_GetNextItem(hwnd, null, 9u);
            return result;
        }

        public static void* TreeView_GetDropHilight(void* hwnd)
        {
            void* result = TreeView_GetNextItem(hwnd, null, 8u);
            return result;
        }

        public static void* TreeView_GetRoot(void* hwnd)
        {
            void* result = TreeView_GetNextItem(hwnd, null, 0u);
            return result;
        }
    }
}
