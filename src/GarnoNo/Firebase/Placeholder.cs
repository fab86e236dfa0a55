namespace GarnoNo.Firebase
{
    // The game imports this namespace but uses nothing in it.
}
