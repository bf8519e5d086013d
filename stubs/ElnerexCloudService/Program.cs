// Stand-in for the cloud service (see CloudServer.cs): runs it on 127.0.0.1 until stopped.
// mono Elnerex.CloudService.exe [--port N] [--user NAME] [--register]
//   --user: the seeded user (alice, bob or carol) the sign-in page signs in; alice by default.
//   --register writes the ElnerexCloudUrl registry value the capture tool reads, pointing it here.
using System;
using System.Linq;
using System.Threading;

namespace Elnerex.CloudService
{
    static class Program
    {
        static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            int port = i >= 0 ? int.Parse(args[i + 1]) : 8765;
            var server = new CloudServer(port);
            // The people and team a signed-in user can share with.
            var alice = server.AddUser("alice@example.com", "alice");
            var bob = server.AddUser("bob@example.com", "bob");
            var carol = server.AddUser("carol@example.com", "carol");
            server.AddShare(alice, bob, "accepted");
            server.AddShare(alice, carol, "pending");
            var team = server.AddTeam("Design Team", bob);
            team.Members[alice.Id] = "accepted";
            int u = Array.IndexOf(args, "--user");
            server.SignInUser = server.Users.FirstOrDefault(x => x.Name == (u >= 0 ? args[u + 1] : "alice"));
            server.Start();
            if (args.Contains("--register"))
            {
                // The same key the capture tool reads (Elnerex.IO MmRegistryUtilities.ReadCloudUrl, major version 0).
                Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Elnerex\MindManager\0\Settings", "ElnerexCloudUrl", server.Address.ToString());
            }
            Console.WriteLine("cloud service listening on " + server.Address);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
