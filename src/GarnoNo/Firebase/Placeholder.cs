namespace GarnoNo.Firebase
{
    // The game imports this namespace but uses nothing in it; this empty type only declares it.
    internal static class Placeholder
    {
    }
}
