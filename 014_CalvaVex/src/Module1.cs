/// <summary>
/// Forwards startup initialization to BrariRo.Functions.InitializeProcs, whose body is empty.
/// </summary>
internal class Module1
{
    public static void RunInitProcs()
    {
        BrariRo.Functions.InitializeProcs();
    }
}
