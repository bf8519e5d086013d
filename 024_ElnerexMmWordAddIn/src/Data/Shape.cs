using System;
using System.IO;
using Aspose.Words;
using Aspose.Words.Drawing;
using Elnerex.IO.Log;
using AsposeShape = Aspose.Words.Drawing.Shape;

namespace Elnerex.MmWordAddIn.Data
{
    /// <summary>
    /// Represent a shape containing in ducument
    /// </summary>
    /// <seecontext cref="BaseDocumentNode"/>
    internal class Shape : BaseDocumentNode
    {
        #region Fields

        /// <summary>
        /// Kept beside the base node so members can use the Aspose drawing API directly; assigned
        /// once in the constructor and never replaced, so every accessor works on the same shape.
        /// </summary>
        AsposeShape m_rawShape;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// The same raw shape goes to the base class and to this wrapper, so both always refer to
        /// one underlying node.
        /// </summary>
        internal Shape(AsposeShape rawShape, DocumentBuilder builder)
            : base(rawShape, builder)
        {
            this.m_rawShape = rawShape;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Fixed to Shape whatever kind of drawing the raw node is, so callers can tell shapes from
        /// other nodes without asking the document.
        /// </summary>
        public override NodeType NodeType
        {
            get { return NodeType.Shape; }
        }

        /// <summary>
        /// Gets or sets the type of the shape wrapping mode
        /// </summary>
        public WrapType WrapType
        {
            get { return GetWrapType(); }
            set { SetWrapType(value); }
        }

        /// <summary>
        /// Gets or sets the vertical position
        /// </summary>
        public VerticalPosition RelativeVerticalPosition
        {
            get { return GetVerticalPosition(); }
            set { SetVerticalPosition(value); }
        }

        /// <summary>
        /// Gets the shapes lowest bound
        /// </summary>
        public double Bottom
        {
            get { return GetBottom(); }
        }

        /// <summary>
        /// Gets or sets the X coordinate of the shape
        /// </summary>
        public double Left
        {
            get { return GetLeft(); }
            set { SetLeft(value); }
        }

        /// <summary>
        /// Gets the shapes most right side 
        /// </summary>
        public double Right
        {
            get { return GetRight(); }
        }

        /// <summary>
        /// Gets or sets the Y coordinate of the shape
        /// </summary>
        public double Top
        {
            get { return GetTop(); }
            set { SetTop(value); }
        }

        /// <summary>
        /// Gets or sets the width of the shape
        /// </summary>
        public double Width
        {
            get { return GetWidth(); }
            set { SetWidth(value); }
        }

        /// <summary>
        /// Gets or sets the hight of the shape
        /// </summary>
        public double Height
        {
            get { return GetHeight(); }
            set { SetHeight(value); }
        }

        /// <summary>
        /// Gets whether the shape contains image
        /// </summary>
        public bool HasImage
        {
            get { return GetHasImage(); }
        }

        /// <summary>
        /// Gets whether the shape is an image
        /// </summary>
        public bool IsImage
        {
            get { return GetIsImage(); }
        }

        /// <summary>
        /// Gets or sets the distance from the left side
        /// of this shape to other shape
        /// </summary>
        public double DistanseLeft
        {
            // The four distance properties all go through one side-based helper, so each side
            // falls back to 0.0 on failure in the same way.
            get { return GetDistance(Side.Left); }
            set { SetDistance(Side.Left, value); }
        }

        /// <summary>
        /// Gets or sets the distance from the top side
        /// of this shape to other shape
        /// </summary>
        public double DistanseTop
        {
            get { return GetDistance(Side.Top); }
            set { SetDistance(Side.Top, value); }
        }

        /// <summary>
        /// Gets or sets the distance from the right side
        /// of this shape to other shape
        /// </summary>
        public double DistanseRight
        {
            get { return GetDistance(Side.Right); }
            set { SetDistance(Side.Right, value); }
        }

        /// <summary>
        /// Gets or sets the distance from the bottom side
        /// of this shape to other shape
        /// </summary>
        public double DistanseBottom
        {
            get { return GetDistance(Side.Bottom); }
            set { SetDistance(Side.Bottom, value); }
        }

        #endregion // Properties

        #region Methodes

        /// <summary>
        /// Create a stream from the image
        /// </summary>
        /// <returns>stream for the image</returns>
        public Stream GetStream()
        {
            // Stays null when reading the image data fails, so callers must handle a null stream
            // as well as a shape with no picture.
            Stream res = null;
            try
            {
                // A new stream is created on every call; the caller is responsible for disposing
                // it.
                res = this.m_rawShape.ImageData.ToStream();
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return res;
        }

        #endregion // Methodes

        #region Implementation methodes

        /// <summary>
        /// Get the shape wrapping mode
        /// </summary>
        /// <returns>the type of the shape wrapping mode</returns>
        WrapType GetWrapType()
        {
            // None is both the value returned after a failure and a real wrap mode, so a logged
            // error cannot be told apart from a shape that does not wrap.
            WrapType wrapType = WrapType.None;
            try
            {
                wrapType = ToWrapType(m_rawShape.WrapType);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return wrapType;
        }

        /// <summary>
        /// Set the type of the shape wrapping mode
        /// </summary>
        /// <param name="wrapType">the type of the shape wrapping mode</param>
        void SetWrapType(WrapType wrapType)
        {
            try
            {
                // The conversion runs inside the try, so a failed assignment leaves the old wrap
                // mode in place and only writes to the log.
                var rawWrapType = ToAsposeWrapType(wrapType);
                m_rawShape.WrapType = rawWrapType;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Get the vertical position
        /// </summary>
        /// <returns></returns>
        VerticalPosition GetVerticalPosition()
        {
            // Margin is returned after a failure and is also the fallback for any unmapped Aspose
            // value, so it does not prove the shape is anchored to the margin.
            VerticalPosition verticalPos = VerticalPosition.Margin;
            try
            {
                verticalPos = ToVerticalPosition(m_rawShape.RelativeVerticalPosition);
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return verticalPos;
        }

        /// <summary>
        /// Set the vertical position
        /// </summary>
        /// <param name="verticalPosition">the vertical position</param>
        void SetVerticalPosition(VerticalPosition verticalPosition)
        {
            try
            {
                var rawVerticalPostion = ToAsposeVerticalPosition(verticalPosition);
                m_rawShape.RelativeVerticalPosition = rawVerticalPostion;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Get the shapes lowest bound
        /// </summary>
        /// <returns>lowest bound</returns>
        double GetBottom()
        {
            // A failed read returns 0.0, which is also a valid coordinate; callers cannot tell a
            // failure from a shape at the page edge.
            double bottom = 0.0;
            try
            {
                bottom = m_rawShape.Bottom;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return bottom;
        }

        /// <summary>
        /// Get the X coordinate of the shape
        /// </summary>
        /// <returns>the X coordinate of the shape</returns>
        double GetLeft()
        {
            // A failed read gives 0.0, the same value as a shape at zero, so a placement error can
            // move a node to the origin unnoticed.
            double left = 0.0;
            try
            {
                left = m_rawShape.Left;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return left;
        }

        /// <summary>
        /// Set the X coordinate of the shape
        /// </summary>
        /// <param name="val">the X coordinate in points</param>
        void SetLeft(double val)
        {
            try
            {
                // The value is handed to Aspose unchanged; no range or unit check is made here,
                // and the setter documentation gives points.
                m_rawShape.Left = val;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Get the shapes most right side 
        /// </summary>
        /// <returns>most right side</returns>
        double GetRight()
        {
            double right = 0.0;
            try
            {
                right = m_rawShape.Right;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return right;
        }

        /// <summary>
        /// Get the Y coordinate of the shape
        /// </summary>
        /// <returns>the Y coordinate of the shape</returns>
        double GetTop()
        {

            // As with Left, a failed read gives 0.0, which cannot be told apart from a real top of
            // zero.
            double top = 0.0;
            try
            {
                top = m_rawShape.Top;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return top;
        }

        /// <summary>
        /// Set the Y coordinate of the shape
        /// </summary>
        /// <param name="val">the Y coordinate in points</param>
        void SetTop(double val)
        {
            try
            {
                m_rawShape.Top = val;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Get the width of the shape
        /// </summary>
        /// <returns>the width of the shape</returns>
        double GetWidth()
        {
            // A failed read gives 0.0, which callers may take as an empty shape; dividing by this
            // value can produce infinity or NaN.
            double width = 0.0;
            try
            {
                width = m_rawShape.Width;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return width;
        }

        /// <summary>
        /// Set the width of the shape
        /// </summary>
        /// <param name="val">the width in points</param>
        void SetWidth(double val)
        {
            try
            {
                // No check is made for zero or negative values; anything Aspose rejects is only
                // logged and the old width stays.
                m_rawShape.Width = val;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Get the hight of the shape
        /// </summary>
        /// <returns>the hight of the shape</returns>
        double GetHeight()
        {
            // A failed read gives 0.0, with the same risk as Width for ratios or scaling based on
            // it.
            double height = 0.0;
            try
            {
                height = m_rawShape.Height;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return height;
        }

        /// <summary>
        /// Set the hight of the shape
        /// </summary>
        /// <param name="val">the hight in points</param>
        void SetHeight(double val)
        {
            try
            {
                m_rawShape.Height = val;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Get whether the shape contains image
        /// </summary>
        /// <returns></returns>
        bool GetHasImage()
        {
            // False is also returned after a failure, so a logged error reads as a shape without a
            // picture.
            bool hasImage = false;
            try
            {
                hasImage = m_rawShape.HasImage;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return hasImage;
        }

        /// <summary>
        /// Get whether the shape is an image
        /// </summary>
        /// <returns></returns>
        bool GetIsImage()
        {
            // A failed read returns false, so callers treat such a shape as not an image.
            bool image = false;
            try
            {
                image = m_rawShape.IsImage;
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return image;
        }

        /// <summary>
        /// Get the distance from one of the sides
        /// of this shape to other shape
        /// </summary>
        /// <param name="side"> the side of the shape</param>
        /// <returns>distance between the shapes in points</returns>
        double GetDistance(Side side)
        {
            // Also returned for any Side value without a case, so only the four sides produce a
            // real distance.
            double dist = 0.0;
            try
            {
                switch (side)
                {
                    case Side.Left:
                        dist = m_rawShape.DistanceLeft;
                        break;
                    case Side.Top:
                        dist = m_rawShape.DistanceTop;
                        break;
                    case Side.Right:
                        dist = m_rawShape.DistanceRight;
                        break;
                    case Side.Bottom:
                        dist = m_rawShape.DistanceBottom;
                        break;
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
            return dist;
        }

        /// <summary>
        /// Set the distance from one of the sides
        /// of this shape to other shape
        /// </summary>
        /// <param name="side">>the side of the shape</param>
        /// <param name="value">distance between the shapes in points</param>
        void SetDistance(Side side, double value)
        {
            try
            {
                // Any Side value without a case falls to default and changes nothing, with no log
                // entry.
                switch (side)
                {
                    case Side.Left:
                        m_rawShape.DistanceLeft = value;
                        break;
                    case Side.Top:
                        m_rawShape.DistanceTop = value;
                        break;
                    case Side.Right:
                        m_rawShape.DistanceRight = value;
                        break;
                    case Side.Bottom:
                        m_rawShape.DistanceBottom = value;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Logger?.LogException(e);
            }
        }

        /// <summary>
        /// Convert the shape wrapping mode from MM to Aspose
        /// </summary>
        /// <param name="wrapType">the type of the shape wrapping mode</param>
        /// <returns>the Aspose type of the shape wrapping mode</returns>
        static Aspose.Words.Drawing.WrapType ToAsposeWrapType(WrapType wrapType)
        {
            // None is the result for any wrap value not listed below, so unknown values turn into
            // no wrapping without an error.
            var res = Aspose.Words.Drawing.WrapType.None;
            switch (wrapType)
            {
                case WrapType.Inline:
                    res = Aspose.Words.Drawing.WrapType.Inline;
                    break;
                case WrapType.TopBottom:
                    res = Aspose.Words.Drawing.WrapType.TopBottom;
                    break;
                case WrapType.Square:
                    res = Aspose.Words.Drawing.WrapType.Square;
                    break;
                case WrapType.None:
                    res = Aspose.Words.Drawing.WrapType.None;
                    break;
                case WrapType.Tight:
                    res = Aspose.Words.Drawing.WrapType.Tight;
                    break;
                case WrapType.Through:
                    res = Aspose.Words.Drawing.WrapType.Through;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Convert the shape wrapping mode from Aspose to MM
        /// </summary>
        /// <param name="wrapType">the Aspose type of the shape wrapping mode</param>
        /// <returns>the MM type of the shape wrapping mode</returns>
        static WrapType ToWrapType(Aspose.Words.Drawing.WrapType wrapType)
        {
            // Aspose wrap values with no case here come back as None, so a read-and-write-back
            // cycle can turn an unknown mode into None.
            var res = WrapType.None;
            switch (wrapType)
            {
                case Aspose.Words.Drawing.WrapType.None:
                    res = WrapType.None;
                    break;
                case Aspose.Words.Drawing.WrapType.Inline:
                    res = WrapType.Inline;
                    break;
                case Aspose.Words.Drawing.WrapType.TopBottom:
                    res = WrapType.TopBottom;
                    break;
                case Aspose.Words.Drawing.WrapType.Square:
                    res = WrapType.Square;
                    break;
                case Aspose.Words.Drawing.WrapType.Tight:
                    res = WrapType.Tight;
                    break;
                case Aspose.Words.Drawing.WrapType.Through:
                    res = WrapType.Through;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Convert the vertical position from MM to Aspose
        /// </summary>
        /// <param name="verticalPos">the MM vertical position</param>
        /// <returns>the Aspose vertical position</returns>
        static RelativeVerticalPosition ToAsposeVerticalPosition(VerticalPosition verticalPos)
        {
            // Any vertical position not listed maps to Margin, matching the fallback used when
            // reading.
            var res = Aspose.Words.Drawing.RelativeVerticalPosition.Margin;
            switch (verticalPos)
            {
                case VerticalPosition.Margin:
                    res = Aspose.Words.Drawing.RelativeVerticalPosition.Margin;
                    break;
                case VerticalPosition.Page:
                    res = Aspose.Words.Drawing.RelativeVerticalPosition.Page;
                    break;
                case VerticalPosition.Paragraph:
                    res = Aspose.Words.Drawing.RelativeVerticalPosition.Paragraph;
                    break;
                case VerticalPosition.Line:
                    res = Aspose.Words.Drawing.RelativeVerticalPosition.Line;
                    break;
                case VerticalPosition.TopMargin:
                    res = Aspose.Words.Drawing.RelativeVerticalPosition.TopMargin;
                    break;
                case VerticalPosition.BottomMargin:
                    res = Aspose.Words.Drawing.RelativeVerticalPosition.BottomMargin;
                    break;
                case VerticalPosition.InsideMargin:
                    res = Aspose.Words.Drawing.RelativeVerticalPosition.InsideMargin;
                    break;
                case VerticalPosition.OutsideMargin:
                    res = Aspose.Words.Drawing.RelativeVerticalPosition.OutsideMargin;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Convert the vertical position from Aspose to MM
        /// </summary>
        /// <param name="verticalPos">the Aspose vertical position</param>
        /// <returns>the MM vertical position</returns>
        static VerticalPosition ToVerticalPosition(RelativeVerticalPosition verticalPos)
        {
            // Aspose relative positions with no case here come back as Margin, so a round trip can
            // move such a shape's anchor to the margin.
            var res = VerticalPosition.Margin;
            switch (verticalPos)
            {
                case Aspose.Words.Drawing.RelativeVerticalPosition.Margin:
                    res = VerticalPosition.Margin;
                    break;
                case Aspose.Words.Drawing.RelativeVerticalPosition.Page:
                    res = VerticalPosition.Page;
                    break;
                case Aspose.Words.Drawing.RelativeVerticalPosition.Paragraph:
                    res = VerticalPosition.Paragraph;
                    break;
                case Aspose.Words.Drawing.RelativeVerticalPosition.Line:
                    res = VerticalPosition.Line;
                    break;
                case Aspose.Words.Drawing.RelativeVerticalPosition.TopMargin:
                    res = VerticalPosition.TopMargin;
                    break;
                case Aspose.Words.Drawing.RelativeVerticalPosition.BottomMargin:
                    res = VerticalPosition.BottomMargin;
                    break;
                case Aspose.Words.Drawing.RelativeVerticalPosition.InsideMargin:
                    res = VerticalPosition.InsideMargin;
                    break;
                case Aspose.Words.Drawing.RelativeVerticalPosition.OutsideMargin:
                    res = VerticalPosition.OutsideMargin;
                    break;
            }
            return res;
        }

        #endregion // Implementation methodes
    }
}
