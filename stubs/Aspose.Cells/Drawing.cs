// Stands in for Aspose.Cells (paid key, not used): pictures placed in cells, handed to ClosedXML on save.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;

namespace Aspose.Cells.Drawing
{
    public enum AutoShapeType
    {
        Unknown = 0,
        Picture
    }

    /// <summary>
    /// A picture anchored at a cell; its offset (Left, Top) is measured from that cell's corner.
    /// </summary>
    public class Picture
    {
        private const double c_cmPerInch = 2.54;
        private readonly Worksheet m_sheet;
        private readonly byte[] m_image;
        private bool m_placed;

        internal Picture(Worksheet sheet, int row, int column, byte[] image, double widthInch, double heightInch)
        {
            m_sheet = sheet;
            m_image = image;
            UpperLeftRow = row;
            UpperLeftColumn = column;
            WidthInch = widthInch;
            HeightInch = heightInch;
        }

        public AutoShapeType Type => AutoShapeType.Picture;
        public int UpperLeftRow { get; }
        public int UpperLeftColumn { get; }
        public double LeftInch { get; set; }
        public double TopInch { get; set; }
        public double WidthInch { get; set; }
        public double HeightInch { get; set; }

        public double LeftCM { get { return LeftInch * c_cmPerInch; } set { LeftInch = value / c_cmPerInch; } }
        public double TopCM { get { return TopInch * c_cmPerInch; } set { TopInch = value / c_cmPerInch; } }
        public double WidthCM { get { return WidthInch * c_cmPerInch; } set { WidthInch = value / c_cmPerInch; } }
        public double HeightCM { get { return HeightInch * c_cmPerInch; } set { HeightInch = value / c_cmPerInch; } }

        internal void Place()
        {
            if (m_placed)
                return;
            m_placed = true;
            m_sheet.Xl.AddPicture(new MemoryStream(m_image))
                .MoveTo(m_sheet.Xl.Cell(UpperLeftRow + 1, UpperLeftColumn + 1), Pixels(Math.Max(LeftInch, 0)), Pixels(Math.Max(TopInch, 0)))
                .WithSize(Math.Max(Pixels(WidthInch), 1), Math.Max(Pixels(HeightInch), 1));
        }

        private static int Pixels(double inches) => (int)Math.Round(inches * 96.0);
    }

    public class PictureCollection : IEnumerable<Picture>
    {
        private readonly Worksheet m_sheet;
        private readonly List<Picture> m_pictures = new List<Picture>();

        internal PictureCollection(Worksheet sheet) { m_sheet = sheet; }

        public Picture this[int index] => m_pictures[index];

        public int Count => m_pictures.Count;

        /// <summary>
        /// Adds a picture at a cell, scaled in percent of its own size; returns its index.
        /// </summary>
        public int Add(int upperLeftRow, int upperLeftColumn, Stream stream, int widthScale, int heightScale)
        {
            var data = new MemoryStream();
            stream.CopyTo(data);
            double widthInch, heightInch;
            data.Position = 0;
            using (var image = System.Drawing.Image.FromStream(data))
            {
                widthInch = image.Width / (double)(image.HorizontalResolution > 0 ? image.HorizontalResolution : 96) * widthScale / 100.0;
                heightInch = image.Height / (double)(image.VerticalResolution > 0 ? image.VerticalResolution : 96) * heightScale / 100.0;
            }
            m_pictures.Add(new Picture(m_sheet, upperLeftRow, upperLeftColumn, data.ToArray(), widthInch, heightInch));
            return m_pictures.Count - 1;
        }

        public IEnumerator<Picture> GetEnumerator() => m_pictures.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
