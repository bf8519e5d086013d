using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Elnerex.Services.Transformation;
using Elnerex.Tests.Host;
using Xunit;

namespace Elnerex.Tests.P005
{
    public class PlayerTransformationRulesTests
    {
        /// <summary>Stands in for the java process: records how it was started and answers the given output.</summary>
        private class FakeJava : IJavaExecutableFactory, IJavaExecutable
        {
            public string Output = "";
            public ProcessStartInfo Started;
            public IJavaExecutable Factory() => this;
            public string Start(ProcessStartInfo pInfo, bool isSocketConnection) { Started = pInfo; return Output; }
        }

        [Fact]
        public void TheConsoleTransformationNeedsItsFilesTheCompletionTextAndForPdfARenderableResult()
        {
            string dir = MapHostRunner.TempDir();
            string raw = Path.Combine(dir, "player.swf"), map = Path.Combine(dir, "map.xml"), java = Path.Combine(dir, "java.exe"), jar = Path.Combine(dir, "t.jar");
            foreach (string file in new[] { raw, map, java, jar }) File.WriteAllText(file, "x");
            var fake = new FakeJava { Output = "Player SWF Transformation Completed" };
            var transformation = new PlayerTransformation(fake);
            string output = Path.Combine(dir, "out.swf");

            Assert.Equal("Player SWF Transformation Completed", transformation.PlayerTransformationConsole(raw, map, output, false, "en", java, jar));
            Assert.EndsWith("\"" + raw + "\" \"" + map + "\" \"" + output + "\" False en", fake.Started.Arguments);

            Func<Action, string> error = action => Assert.Throws<ArgumentException>(action).Message;
            Assert.Equal("The output file should be a PDF file.", error(() => transformation.PlayerTransformationConsole(raw, map, output, true, "en", java, jar)));
            Assert.Equal("Java executable not present at the specified location.", error(() => transformation.PlayerTransformationConsole(raw, map, output, false, "en", java + ".none", jar)));
            // The PDF is rendered from the SWF the transformation wrote; this one wrote none.
            Assert.Equal("Unable to create PDF file.", error(() => transformation.PlayerTransformationConsole(raw, map, Path.Combine(dir, "out.pdf"), true, "en", java, jar)));
            fake.Output = "Exception in thread \"main\"";
            Assert.Equal("Error while exporting. Please try again.", error(() => transformation.PlayerTransformationConsole(raw, map, output, false, "en", java, jar)));
        }

        [Fact]
        public void TheSocketTransformationFailsWhenJavaExitsWithoutConnecting()
        {
            string dir = MapHostRunner.TempDir();
            string raw = Path.Combine(dir, "player.swf"), map = Path.Combine(dir, "map.xml"), jar = Path.Combine(dir, "t.jar");
            foreach (string file in new[] { raw, map, jar }) File.WriteAllText(file, "x");
            var transformation = new PlayerTransformation(new JavaExecutableFactoryConcrete());

            // This machine's java ends at once on a jar that is no jar, before it could connect.
            Task<string> run = Task.Run(() => Assert.Throws<ArgumentException>(() => transformation.PlayerTransformationSocket(
                raw, map, Path.Combine(dir, "out.swf"), false, "en", new Random().Next(20000, 40000), "/usr/bin/java", jar)).Message);
            Assert.True(run.Wait(60000), "the transformation still waits for a connection");
            Assert.Equal("Error while exporting. Please try again.", run.Result);
        }
    }
}
