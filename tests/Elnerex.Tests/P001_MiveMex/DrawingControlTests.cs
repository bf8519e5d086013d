using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MiveMex;
using Xunit;

namespace Elnerex.Tests.P001
{
    /// <summary>The drawing control as the example program uses it: example/drawing.g shown in a WelvirioControl.</summary>
    public class DrawingControlTests
    {
        private class Errors : WelvirioErrorHandler
        {
            public readonly List<string> Messages = new List<string>();
            public void Error(string message, WelvirioErrorType type, Exception e) => Messages.Add(message);
        }

        private static string Drawing
        {
            get
            {
                for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, "001_MiveMex", "example", "drawing.g");
                    if (File.Exists(path)) return path;
                }
                throw new FileNotFoundException("drawing.g");
            }
        }

        /// <summary>Runs body on the tests' UI thread with a shown 500x400 form holding the control.</summary>
        private static Errors Ui(Action<WelvirioControl> load, Action<Form, WelvirioControl> body)
        {
            var errors = new Errors();
            Exception failure = null;
            Host.UiThread.Context.Send(_ =>
            {
                WelvirioObject.SetErrorHandler(errors);
                var form = new Form { ClientSize = new Size(500, 400), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };
                var control = new WelvirioControl { Dock = DockStyle.Fill };
                form.Controls.Add(control);
                try
                {
                    form.Show();
                    load(control);
                    Pump();
                    body(form, control);
                }
                catch (Exception e) { failure = e; }
                finally { form.Close(); form.Dispose(); }
            }, null);
            if (failure != null) throw new Exception(failure.Message, failure);
            return errors;
        }

        private static void Pump()
        {
            for (int i = 0; i < 20; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        }

        private static Color Pixel(WelvirioControl control, int x, int y)
        {
            using (Bitmap image = control.GetViewport().CreateImage(null)) return image.GetPixel(x, y);
        }

        private static readonly Color Blue = Color.FromArgb(51, 127, 255), Orange = Color.FromArgb(255, 102, 51), Paper = Color.FromArgb(229, 229, 204),
            ButtonFace = Color.FromArgb(178, 178, 178);

        private static void Near(Color expected, Color actual) =>
            Assert.True(Math.Abs(expected.R - actual.R) < 8 && Math.Abs(expected.G - actual.G) < 8 && Math.Abs(expected.B - actual.B) < 8, $"expected {expected}, got {actual}");

        [Fact]
        public void FileDrawingIsLoadedAndDrawn() => Ui(c => c.DrawingFile = Drawing, (form, c) =>
        {
            Assert.Equal("$Widget", c.GetViewport().GetSResource("Name"));
            Assert.Equal(1, c.GetViewport().GetDResource("Box/Visibility").dvalue);
            Near(Blue, Pixel(c, 150, 250));
            Near(Orange, Pixel(c, 350, 300));
            Near(Color.Black, Pixel(c, 150, 333)); // the closing edges of the box and the triangle
            Near(Color.Black, Pixel(c, 350, 333));
        });

        [Fact]
        public void StreamDrawingIsLoadedAndDrawn() => Ui(c =>
        {
            using (var stream = File.OpenRead(Drawing))
                Assert.True(c.SetDrawingObject(WelvirioObject.LoadWidget(WelvirioObject.LoadObject(stream, WelvirioMediumType.STREAM))));
        }, (form, c) => Near(Blue, Pixel(c, 150, 250)));

        [Fact]
        public void ResizingTheWindowRescalesTheDrawing() => Ui(c => c.DrawingFile = Drawing, (form, c) =>
        {
            form.ClientSize = new Size(800, 600);
            Pump();
            using (Bitmap image = c.GetViewport().CreateImage(null))
            {
                Assert.Equal(new Size(800, 600), image.Size);
                Near(Blue, image.GetPixel(250, 400));
                Near(ButtonFace, image.GetPixel(590, 40)); // the button's viewport follows the resize
            }
        });

        [Fact]
        public void CreateImageWritesABitmapOfTheDrawing() => Ui(c => c.DrawingFile = Drawing, (form, c) =>
        {
            string file = Path.Combine(Path.GetTempPath(), "mivemex-image.png");
            using (Bitmap image = c.GetViewport().CreateImage(null)) Assert.True(WelvirioObject.SaveImage(image, file));
            using (var saved = new Bitmap(file))
            {
                Assert.Equal(new Size(500, 400), saved.Size);
                Near(Paper, saved.GetPixel(20, 380));
                Near(Blue, saved.GetPixel(150, 250));
                Near(ButtonFace, saved.GetPixel(372, 10));
            }
        });

        [Fact]
        public void ResourcesChangeWhatIsDrawn() => Ui(c => c.DrawingFile = Drawing, (form, c) =>
        {
            WelvirioObject vp = c.GetViewport();
            Assert.True(vp.SetGResource("Box/FillColor", 1, 0, 0));
            Assert.True(vp.SetDResource("Triangle/Visibility", 0));
            vp.UpdateWelvirio();
            Assert.Equal(0, vp.GetDResource("Triangle/Visibility").dvalue);
            Assert.Equal(1, vp.GetGResource("Box/FillColor").x);
            Near(Color.Red, Pixel(c, 150, 250));
            Near(Paper, Pixel(c, 350, 300));
        });

        [Fact]
        public void ClickingTheButtonOrTheSliderActivatesIt() => Ui(c => c.DrawingFile = Drawing, (form, c) =>
        {
            var actions = new List<string>();
            c.WelvirioInput += (s, e) => actions.Add(e.message_obj.GetSResource("Origin") + " " + e.message_obj.GetSResource("Action"));
            Click(c, new Point(372, 28));
            Click(c, new Point(220, 33)); // the slider's track, right of its thumb
            Pump();
            Assert.Contains("Button1 Activate", actions);
            Assert.Contains("Slider1 ValueChanged", actions);
        });

        private static void Click(Control c, Point at)
        {
            Control target = c;
            for (Control child; (child = target.GetChildAtPoint(target.PointToClient(c.PointToScreen(at)))) != null; ) target = child;
            Assert.NotSame(c, target);
            var point = target.PointToClient(c.PointToScreen(at));
            Call(target, "OnMouseEnter", EventArgs.Empty);
            Call(target, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
            Call(target, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0));
        }

        private static void Call(Control control, string name, EventArgs args) =>
            typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { args });

        [Fact]
        public void PrintWritesPostScript() => Ui(c => c.DrawingFile = Drawing, (form, c) =>
        {
            string file = Path.Combine(Path.GetTempPath(), "mivemex.ps");
            Assert.True(c.GetViewport().Print(file, -1000, -1000, 2000, 2000, true, true));
            string ps = File.ReadAllText(file);
            Assert.StartsWith("%!PS", ps);
            Assert.Contains("0.200 0.500 1.000 sr", ps);
            Assert.Contains("(Hello)", ps);
            Assert.Contains("(Press)", ps); // the button's nested viewport
        });

        [Fact]
        public void ANewAxisCanBeCreated() => Ui(c => c.DrawingFile = Drawing, (form, c) =>
            Assert.NotNull(new WelvirioAxis(WelvirioAxisType.VALUE_AXIS)));

        [Fact]
        public void ALoadedSecondDrawingIsNotReadyBeforeItIsPainted() => Ui(c => c.DrawingFile = Drawing, (form, c) =>
        {
            for (int i = 0; i < 20 && !c.IsReady(); i++) Pump();
            Assert.True(c.IsReady());
            string second = Path.Combine(Path.GetTempPath(), "mivemex-second.g");
            File.Copy(Drawing, second, true);
            c.DrawingFile = second;
            Assert.False(c.IsReady());
            for (int i = 0; i < 20 && !c.IsReady(); i++) Pump();
            Assert.True(c.IsReady());
        });

        [Fact]
        public void TheSwingUsageSettingReadsAsOne() => Ui(c => c.DrawingFile = Drawing, (form, c) =>
            Assert.Equal(1, c.GetViewport().GetDResource("$config/WelvirioSwingUsage").dvalue));

        [Fact]
        public void AFileThatIsNotADrawingIsRefused()
        {
            string file = Path.Combine(Path.GetTempPath(), "mivemex-not-a-drawing.txt");
            File.WriteAllText(file, "plain text, no drawing");
            Errors errors = Ui(c => c.DrawingFile = file, (form, c) => Assert.Null(c.GetViewport()));
            Assert.Contains(errors.Messages, m => m.StartsWith("Not a valid"));
        }

        [Fact]
        public void HierarchyListenersTellAfterSetupFromUnsetData()
        {
            var conditions = new List<WelvirioHierarchyCallbackType>();
            Ui(c =>
            {
                c.WelvirioHierarchy += (s, e) => conditions.Add(e.hierarchy_info.condition);
                WelvirioObject drawing = WelvirioObject.LoadWidget(Drawing, WelvirioMediumType.FILE);
                ((WelvirioContainer)drawing).Add(new WelvirioReference(WelvirioReferenceType.SUBDRAWING_REF, new WelvirioPolygon(2, null), null, null), 0, 0, null, null);
                Assert.True(c.SetDrawingObject(drawing));
            }, (form, c) =>
            {
                Assert.Equal(new[] { WelvirioHierarchyCallbackType.BEFORE_SETUP_CB, WelvirioHierarchyCallbackType.AFTER_SETUP_CB }, conditions.ToArray());
                Assert.NotEqual(WelvirioHierarchyCallbackType.AFTER_SETUP_CB, new WelvirioHierarchyData().condition);
            });
        }

        [Fact]
        public void AnOldDrawingWithACustomDataListIsLoaded()
        {
            // Version 40 (0x28): a group whose custom data is a list holding the bare value Speed = 7.5.
            string file = Path.Combine(Path.GetTempPath(), "mivemex-old-custom-list.g");
            File.WriteAllText(file, "69b 28 5 ASCII 7 2 2 7.5 1 5 Speed 0 2 2 1 0 3 2 8 2 0 a 1 1 1 0 3 0 0 0 0 0 2 2 1 0 3 2 8 5 0 9 1 a 0 2 6 0 4 0 0 0\n");
            Ui(c => { }, (form, c) => Assert.Equal(7.5, WelvirioObject.LoadObject(file, WelvirioMediumType.FILE).GetDResource("Speed").dvalue));
        }
    }
}
