/*
 * Sets Vulcan.Runtime.State.AppModule to this class's module once, guarded by a static flag so
 * later calls do nothing.
 */
using Vulcan;


internal class VulcanLoader
{
	protected static bool __initOK = false;
	
	public static void InitVulcan()
	{		
		if (!__initOK)
		{
			System.Reflection.MethodInfo methodInfo = typeof(VulcanLoader).GetMethod("InitVulcan");
            Vulcan.Runtime.State.AppModule = methodInfo.Module;
            __initOK = true;
        }
    }

}
