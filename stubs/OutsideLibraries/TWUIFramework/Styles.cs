// Stand-in for the TWUIFramework library's styles: TwDefaultStyle, the look a TwTrackBar keeps.
namespace TWUIFramework.Styles
{
    public class TwDefaultStyle
    {
    }
}
