// Stand-in of the platform's servers (placeholder until written).
namespace StandIn.Server { public static class Program { public static void Main(string[] args) { } } }
