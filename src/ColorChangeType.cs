// The colours the developer panel can override; the values index its colour buttons and toggles.
public enum ColorChangeType
{
    BGColor,
    BallColor,
    RoadColor
}
