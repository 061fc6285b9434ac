// Stand-in for the game's server (see README).
namespace GameServer
{
    public static class Program
    {
        public static int Main(string[] args) { return 0; }
    }
}
