// The designer program's entry point: Pelromex.Exe.Functions.Start runs the application (cAppEx).
namespace Pelromex.Exe {
internal static class Program {
	private static void Main() {
		Functions.Start();
	}
}
}
