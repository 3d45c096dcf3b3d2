// Stand-in for the Boomlagoon.JSON library: the game only names its namespace (CommonTools.cs), so this
// declares the namespace and nothing of the library.
namespace Boomlagoon.JSON
{
    public class JSONObject
    {
    }
}
