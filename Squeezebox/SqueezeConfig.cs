/*
 * Static host and port that every SqueezeRepository request reads to build its server URL.
 */
namespace Squeezebox
{
    public static class SqueezeConfig
    {
        internal static string Host;
        internal static int Port;

        public static void SetConfig(string host, int port)
        {
            Host = host;
            Port = port;
        }
    }
}
