/*
 * Number reads and writes through the Property<int> exposed as NumberProperty, so both always hold
 * the same value.
 */
using UiData;

public class AnimatedSliderContext : MonoBehaviourContext
{
    private readonly Property<int> _privateNumberProperty = new Property<int>();

    public Property<int> NumberProperty
    {
        get { return this._privateNumberProperty; }
    }

    public int Number
    {
        get { return this.NumberProperty.GetValue(); }
        set { this.NumberProperty.SetValue(value); }
    }
}
