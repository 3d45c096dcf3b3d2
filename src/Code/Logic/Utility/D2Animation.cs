/// <summary>
/// Holds the element that an animation acts on.
/// </summary>
public class D2Animation
{
    public D2Element Target;

    public void FinishNow()
    {
        
    }
}
