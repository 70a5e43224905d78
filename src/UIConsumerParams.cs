/// <summary>
/// The two values that some UI purchases send after the price (Mall.Send_UIConsume): what the
/// purchase is for, such as the activity id, and a second value that most leave at 0.
/// </summary>
public class UIConsumerParams
{
    public uint params1;
    public uint params2;

    public UIConsumerParams(uint params1, uint params2 = 0u)
    {
        this.params1 = params1;
        this.params2 = params2;
    }
}
