// Index into GameDifficultyHandler's difficulty list, so the list must hold one entry per value in
// this order.
public enum DifficultyTypes
{
    Ring,
    Obstacle0,
    Obstacle1,
    Obstacle2,
    Obstacle3,
    Obstacle4,
    RingMovementSpeed,
    BallSpeed,
    RingMovement,
    Curvature,
    RingsNecessary
}
