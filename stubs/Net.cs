// Stand-in for the Xbox 360 networking namespace of XNA 3.1 (Microsoft.Xna.Framework.Net),
// which MonoGame does not have; the game only names it in a using directive.
namespace Microsoft.Xna.Framework.Net
{
    internal static class NetworkStandIn { }
}
