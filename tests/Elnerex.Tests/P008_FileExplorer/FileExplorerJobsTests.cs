using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P008
{
    /// <summary>The WebDAV server (apache2 with mod_dav on 127.0.0.1:8088, stubs/Independentsoft.Webdav/webdav-server.sh).</summary>
    public class WebDavServer : IDisposable
    {
        public const string Base = "http://127.0.0.1:8088/dav/";

        public WebDavServer() { Script("start"); }

        public void Dispose() { Script("stop"); }

        /// <summary>Runs the server script (start, stop, put, mkcol, delete), found in the checkout above the tests.</summary>
        public static void Script(params string[] args)
        {
            string dir = MapHostRunner.Dir;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "Independentsoft.Webdav"))) dir = Path.GetDirectoryName(dir);
            string script = Path.Combine(dir, "stubs", "Independentsoft.Webdav", "webdav-server.sh");
            using (Process process = Process.Start(new ProcessStartInfo("bash", "\"" + script + "\" " + string.Join(" ", args)) { UseShellExecute = false }))
            {
                process.WaitForExit();
            }
        }
    }

    public class FileExplorerJobsTests : IClassFixture<WebDavServer>
    {
        private const string AddIn = "Elnerex.WebDAVFileExplorer.dll";

        /// <summary>
        /// Runs MapHost while xdotool works the add-in's dialogs as a user: types each path into the folder dialog's
        /// Folder box and presses OK, or enters davuser with each password in the login prompt.
        /// </summary>
        private static string Run(string[] paths, string[] passwords, params string[] args)
        {
            try { return RunOnce(paths, passwords, args); }
            catch (TimeoutException) { return RunOnce(paths, passwords, args); } // a dialog the keys missed: the user starts again
        }

        private static string RunOnce(string[] paths, string[] passwords, params string[] args)
        {
            Task driver = Task.Run(() =>
            {
                foreach (string path in paths)
                {
                    string window = Xdotool("search --sync --onlyvisible --name \"Browse For Folder\"").Split('\n')[0];
                    System.Threading.Thread.Sleep(1000);
                    Xdotool("windowfocus --sync " + window + " mousemove --window " + window + " 200 310 click 1 key ctrl+a type \"" + path + "\"");
                    Xdotool("key Return");
                    System.Threading.Thread.Sleep(2000);
                }
                foreach (string password in passwords)
                {
                    string window = Xdotool("search --sync --onlyvisible --name \"dav/private\"").Split('\n')[0];
                    System.Threading.Thread.Sleep(1000);
                    // keys go to the dialog itself, whichever window has the focus
                    Xdotool("type --window " + window + " davuser");
                    Xdotool("key --window " + window + " Tab type --window " + window + " " + password);
                    Xdotool("key --window " + window + " Return");
                    // the next login dialog (after a refused password) comes once this one has gone
                    for (int i = 0; i < 30 && Xdotool("search --onlyvisible --name \"dav/private\"").Contains(window); i++) System.Threading.Thread.Sleep(1000);
                }
            });
            string output = MapHostRunner.Run(AddIn, null, args);
            driver.Wait(10000);
            return output;
        }

        private static string Xdotool(string arguments)
        {
            var start = new ProcessStartInfo("timeout", "60 xdotool " + arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd().Trim();
                process.WaitForExit();
                return output;
            }
        }

        private static string Map(string dir, string topicLines)
        {
            string path = Path.Combine(dir, "map.txt");
            File.WriteAllText(path, "Central\n" + topicLines);
            return path;
        }

        /// <summary>A folder of its own on the server with a.txt and sub/b.txt; returns its name.</summary>
        private static string WebFolder(string dir)
        {
            string name = "t" + Guid.NewGuid().ToString("N").Substring(0, 8);
            File.WriteAllText(Path.Combine(dir, "one.txt"), "1");
            WebDavServer.Script("mkcol", "/dav/public/" + name);
            WebDavServer.Script("put", "/dav/public/" + name + "/a.txt", Path.Combine(dir, "one.txt"));
            WebDavServer.Script("mkcol", "/dav/public/" + name + "/sub");
            WebDavServer.Script("put", "/dav/public/" + name + "/sub/b.txt", Path.Combine(dir, "one.txt"));
            return name;
        }

        /// <summary>Inserts the web folder's branch below the topic linked to it (the Yes of the add-in's question).</summary>
        private static string InsertWebFolder(string dir, string name, string saved)
        {
            string map = Map(dir, "  Site\n    | hyperlink: " + WebDavServer.Base + "public/" + name + "/\n");
            return Run(new string[0], new string[0], "--open", map, "--select", "Site", "--click", "FileFolder", "--save", saved);
        }

        private static string LocalTree(string dir)
        {
            string tree = Path.Combine(dir, "tree");
            Directory.CreateDirectory(Path.Combine(tree, "docs", "deep"));
            File.WriteAllText(Path.Combine(tree, "a.txt"), "a");
            File.WriteAllText(Path.Combine(tree, "docs", "b.txt"), new string('b', 3000));
            File.WriteAllText(Path.Combine(tree, "docs", "deep", "c.txt"), "c");
            return tree;
        }

        [Fact]
        public void FilesAndFoldersListsTheChosenFolderAndOneLevelOfSubfoldersLinkedRelativeToTheMap()
        {
            string dir = MapHostRunner.TempDir();
            string output = Run(new[] { LocalTree(dir) }, new string[0], "--open", Map(dir, "  Projects\n"), "--select", "Projects", "--click", "FileFolder");

            Assert.Contains("      Files and Folders\n", output);
            Assert.Contains("        | hyperlink: tree\n", output);
            Assert.Contains("          | property: size=3 KB\n", output);
            Assert.Contains("        a.txt\n", output);
            Assert.Contains("          deep\n", output);
            Assert.DoesNotContain("c.txt", output);
        }

        [Fact]
        public void FilesAndFoldersListsTheWebFolderTheSelectedTopicLinksTo()
        {
            string dir = MapHostRunner.TempDir();
            string name = WebFolder(dir);
            string output = InsertWebFolder(dir, name, Path.Combine(dir, "saved.txt"));

            Assert.Contains("message box 'File Explorer': The selected topic links to a web folder.", output);
            Assert.Contains("      " + name + "\n", output);
            Assert.Contains("        a.txt\n", output);
            Assert.Contains("| property: url=" + WebDavServer.Base + "public/" + name + "/sub/b.txt\n", output);
            Assert.Contains("| business type: http://elnerex.com/2007/WebDAV/FileExplorer/File\n", output);
        }

        [Fact]
        public void RefreshingAWebFolderBranchAddsNewFilesAndRemovesDeletedOnes()
        {
            string dir = MapHostRunner.TempDir();
            string name = WebFolder(dir);
            string saved = Path.Combine(dir, "saved.txt");
            InsertWebFolder(dir, name, saved);
            WebDavServer.Script("put", "/dav/public/" + name + "/sub/new.txt", Path.Combine(dir, "one.txt"));
            WebDavServer.Script("delete", "/dav/public/" + name + "/a.txt");

            string output = MapHostRunner.Run(AddIn, null, "--open", saved, "--refresh", name);
            Assert.Contains("          new.txt\n", output);
            Assert.Contains("          b.txt\n", output);
            Assert.DoesNotContain("a.txt", output);
        }

        [Fact]
        public void RefreshingAFileTopicShowsTheFilesNewSize()
        {
            string dir = MapHostRunner.TempDir();
            string name = WebFolder(dir);
            string saved = Path.Combine(dir, "saved.txt");
            InsertWebFolder(dir, name, saved);
            File.WriteAllText(Path.Combine(dir, "big.txt"), new string('x', 5000));
            WebDavServer.Script("put", "/dav/public/" + name + "/a.txt", Path.Combine(dir, "big.txt"));

            string output = MapHostRunner.Run(AddIn, null, "--open", saved, "--refresh", "a.txt");
            Assert.Contains("        a.txt\n          | attribute: http://elnerex.com/2007/WebDAV/FileExplorer FetchType=FileFolder\n" +
                            "          | property: filename=a.txt\n", output);
            Assert.Contains("| property: size=5 KB\n", output);
        }

        [Fact]
        public void RefreshingAWebFolderBranchWhoseFolderIsGoneShowsTheListingError()
        {
            string dir = MapHostRunner.TempDir();
            string name = WebFolder(dir);
            string saved = Path.Combine(dir, "saved.txt");
            InsertWebFolder(dir, name, saved);
            WebDavServer.Script("delete", "/dav/public/" + name + "/sub");

            string output = MapHostRunner.Run(AddIn, null, "--open", saved, "--refresh", "sub");
            Assert.Contains("message box 'Web folder not available': The web folder " + WebDavServer.Base + "public/" + name + "/sub", output);
            Assert.DoesNotContain("Object reference", output);
        }

        [Fact]
        public void RefreshingAFileTopicWhoseFolderIsGoneShowsTheServersError()
        {
            string dir = MapHostRunner.TempDir();
            string name = WebFolder(dir);
            string saved = Path.Combine(dir, "saved.txt");
            InsertWebFolder(dir, name, saved);
            WebDavServer.Script("delete", "/dav/public/" + name + "/sub");

            string output = MapHostRunner.Run(AddIn, null, "--open", saved, "--refresh", "b.txt");
            Assert.Contains("(404)", output);
            Assert.DoesNotContain("Object reference", output);
        }

        [Fact]
        public void AProtectedWebFolderAsksForTheLoginRefusesAWrongPasswordAndListsWithTheRightOne()
        {
            string dir = MapHostRunner.TempDir();
            string map = Map(dir, "  Private\n    | hyperlink: " + WebDavServer.Base + "private/\n");

            string refused = Run(new string[0], new[] { "wrong" }, "--open", map, "--select", "Private", "--click", "FileFolder");
            Assert.Contains("message box 'File Explorer': You are not authorized to list this web folder.", refused);
            Assert.DoesNotContain("secret.txt", refused);

            string listed = Run(new string[0], new[] { "davpass" }, "--open", map, "--select", "Private", "--click", "FileFolder");
            Assert.DoesNotContain("not authorized", listed);
            Assert.Contains("        secret.txt\n", listed);
        }

        [Fact]
        public void AFolderPathThatDoesNotExistIsRefusedAndTheDialogStaysOpenForAnother()
        {
            string dir = MapHostRunner.TempDir();
            string tree = LocalTree(dir);
            string output = Run(new[] { Path.Combine(dir, "nope"), Path.Combine(tree, "docs") }, new string[0],
                "--open", Map(dir, "  Projects\n"), "--select", "Projects", "--click", "Folder");

            Assert.Contains("You have written: " + Path.Combine(dir, "nope") + "\nThis is not valid, please try again.", output);
            Assert.Contains("      Folders\n        | attribute: http://elnerex.com/2007/WebDAV/FileExplorer FetchType=Folder\n", output);
            Assert.Contains("        deep\n", output);
            Assert.DoesNotContain("b.txt", output);
        }

        [Fact]
        public void RefreshingALocalBranchResolvesItsRelativeLinkAgainstTheMapsFolder()
        {
            string dir = MapHostRunner.TempDir();
            string tree = LocalTree(dir);
            string saved = Path.Combine(dir, "saved.txt");
            Run(new[] { tree }, new string[0], "--open", Map(dir, "  Projects\n"), "--select", "Projects", "--click", "FileFolder", "--save", saved);
            File.Delete(Path.Combine(tree, "a.txt"));
            File.WriteAllText(Path.Combine(tree, "docs", "added.txt"), "new");

            string output = MapHostRunner.Run(AddIn, null, "--open", saved, "--refresh", "Files and Folders");
            Assert.Contains("          added.txt\n", output);
            Assert.DoesNotContain("a.txt\n", output);
        }
    }
}
