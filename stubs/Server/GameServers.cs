// Stand-in servers: the game servers, one per game.
namespace StandIn
{
    public class GameServers
    {
        private readonly Servers servers;

        public GameServers(Servers servers)
        {
            this.servers = servers;
        }

        /// <summary>Opens the server of a new game on a free port and gives the port.</summary>
        public int Open()
        {
            throw new System.NotImplementedException();
        }

        public void Stop()
        {
        }
    }
}
