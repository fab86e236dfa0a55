namespace GarnoNo.FirebaseIntegration
{
    // The game imports this namespace but uses nothing in it.
}
