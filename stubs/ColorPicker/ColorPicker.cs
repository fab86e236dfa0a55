// Stand-in for the HSV colour picker asset's ColorPicker, no engine here: CurrentColor raises onValueChanged; the player picks with PickColor("#RRGGBB").
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ColorChangedEvent : UnityEvent<Color>
{
}

public class ColorPicker : MonoBehaviour
{
    private float _red = 1f;
    private float _green = 1f;
    private float _blue = 1f;
    private float _alpha = 1f;

    public ColorChangedEvent onValueChanged = new ColorChangedEvent();

    public Color CurrentColor
    {
        get { return new Color(_red, _green, _blue, _alpha); }
        set
        {
            _red = value.r;
            _green = value.g;
            _blue = value.b;
            _alpha = value.a;
            (onValueChanged ??= new ColorChangedEvent()).Invoke(CurrentColor);
        }
    }

    // Stand-in only (not the asset's): what dragging the picker to a colour does. Takes "#RRGGBB" or
    // "#RRGGBBAA" (the '#' optional) and sets CurrentColor; other text is reported and ignored.
    public void PickColor(string hex)
    {
        string s = (hex ?? string.Empty).Trim().TrimStart('#');
        if ((s.Length != 6 && s.Length != 8) || !uint.TryParse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint v))
        {
            Debug.LogError("colorpicker: not a colour: " + hex);
            return;
        }
        if (s.Length == 6)
        {
            v = (v << 8) | 0xFF;
        }
        CurrentColor = new Color(((v >> 24) & 0xFF) / 255f, ((v >> 16) & 0xFF) / 255f, ((v >> 8) & 0xFF) / 255f, (v & 0xFF) / 255f);
    }
}
