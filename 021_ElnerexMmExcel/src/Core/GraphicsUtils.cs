using System.Drawing;

namespace Elnerex.MmExcel.Core
{
    /// <summary>
    /// Методы для работы с графическими примитивами
    /// </summary>
    internal static class GraphicsUtils
    {
        /// <summary>
        /// Размер надписей узлов, иконок и тегов в ячейках
        /// </summary>
        internal static readonly SizeF m_iconSize_mm = new SizeF(4.233f, 4.233f);

        /// <summary>
        /// Выдать цвет (черный или белый) максимально контрастный к заданному
        /// </summary>
        /// <param name="color">Цвет</param>
        /// <returns></returns>
        internal static Color GetContrastBW(Color color)
        {
            // The fully qualified name calls the UI library's helper. An unqualified call here
            // would resolve to this same method and recurse.
            return Elnerex.UI.GraphicsUtils.GetContrastBW(color);
        }

        /// <summary>
        /// Проверить на прозрачность цвет (если Alpha менее 5)
        /// </summary>
        /// <param name="color">Проверяемый цвет</param>
        internal static bool IsTransparent(Color color)
        {
            // Alpha runs from 0 to 255, so alpha values 0 to 4 all count as transparent, not only
            // 0. For example, alpha 4 is transparent and alpha 5 is not.
            return color.A < 5;
        }
    }

    /// <summary>
    /// Индекс ячейки на сетке (с 1) при сведении элементов карт по колонкам
    /// </summary>
    internal struct GridCellIndex : System.IEquatable<GridCellIndex>
    {
        /// <summary>
        /// Координата ячейки по горизонтали (с 1)
        /// </summary>
        internal int X { get; set; }

        /// <summary>
        /// Координата ячейки по вертикали (с 1)
        /// </summary>
        internal int Y { get; set; }

        /// <summary>
        /// The 1-based rule is not enforced. Zero and negative coordinates are stored as given.
        /// </summary>
        internal GridCellIndex(int x, int y)
        {
            X = x;
            Y = y;
        }

        // Отступ координат
        internal void Offset(int x, int y)
        {
            // This mutates the struct in place. Called on a copy, such as a value returned by a
            // property getter or a foreach variable, it changes only that copy.
            X += x;
            Y += y;
        }

        // Отступ координат
        internal void Offset(GridCellIndex cell)
        {
            // The other index is added as a displacement. For example, (2,3) offset by (1,1)
            // becomes (3,4).
            Offset(cell.X, cell.Y);
        }

        // Отступ координат
        internal static GridCellIndex Offset(GridCellIndex a, GridCellIndex b)
        {
            // The static forms return a new value and leave their arguments unchanged. Use them
            // where the source index must stay as it is.
            return new GridCellIndex(a.X + b.X, a.Y + b.Y);
        }

        // Отступ координат
        internal static GridCellIndex Offset(GridCellIndex a, int x, int y)
        {
            return new GridCellIndex(a.X + x, a.Y + y);
        }

        public override bool Equals(object obj)
        {
            return obj is GridCellIndex && Equals((GridCellIndex)obj);
        }

        public bool Equals(GridCellIndex other)
        {
            return X == other.X &&
                   Y == other.Y;
        }

        public override int GetHashCode()
        {
            // The multiplications are expected to overflow. This block keeps them wrapping even if
            // the build turns on overflow checking.
            unchecked
            {
                var hashCode = 1861411795;
                // This combines the same fields that Equals compares, so equal indices always hash
                // equally.
                hashCode = hashCode * -1521134295 + X.GetHashCode();
                hashCode = hashCode * -1521134295 + Y.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(GridCellIndex left, GridCellIndex right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(GridCellIndex left, GridCellIndex right)
        {
            return !(left == right);
        }
    }

    /// <summary>
    /// Прямоугольный блок ячеек на сетке (с 1) при сведении элементов карт по колонкам
    /// </summary>
    internal struct GridCellRange : System.IEquatable<GridCellRange>
    {
        /// <summary>
        /// Левая ячейка для отображения подзаголовка и отображения элементов
        /// </summary>
        internal int Left { get; set; }

        /// <summary>
        /// Верхняя ячейка для отображения подзаголовка и отображения элементов
        /// </summary>
        internal int Top { get; set; }

        /// <summary>
        /// Правая ячейка для отображения отображения элементов
        /// </summary>
        internal int Right { get; set; }

        /// <summary>
        /// Нижняя ячейка для отображения отображения элементов
        /// </summary>
        internal int Bottom { get; set; }

        /// <summary>
        /// Ширина блока ячеек в количестве ячеек
        /// </summary>
        internal int Width => Right - Left + 1;

        /// <summary>
        /// Высота блока ячеек в количестве ячеек
        /// </summary>
        internal int Height => Bottom - Top + 1;

        /// <summary>
        /// Левая верхняя точка диапазона
        /// </summary>
        internal GridCellIndex LT => new GridCellIndex(Left, Top);

        /// <summary>
        /// Нижняя правая точка диапазона
        /// </summary>
        internal GridCellIndex RB => new GridCellIndex(Right, Bottom);

        /// <summary>
        /// Диапазон нормализован (начальные координаты не больше конечных)?
        /// </summary>
        internal bool Normalized => IsNormalized(this);

        /// <summary>
        /// Coordinates are kept exactly as passed and are not normalized. Width and Height count
        /// cells inclusively: Left 2 and Right 5 give Width 4. If Left exceeds Right, Width is zero
        /// or negative.
        /// </summary>
        internal GridCellRange(int ltX, int ltY, int rbX, int rbY)
        {
            Left = ltX;
            Top = ltY;
            Right = rbX;
            Bottom = rbY;
        }

        internal GridCellRange(GridCellIndex lt, GridCellIndex rb)
        {
            Left = lt.X;
            Top = lt.Y;
            Right = rb.X;
            Bottom = rb.Y;
        }

        /// <summary>
        /// Выполнить нормализацию (начальные координаты не больше конечных) диапазона
        /// </summary>
        internal void Normalize() => this = Normalize(this);

        /// <summary>
        /// Выполнить нормализацию (начальные координаты не больше конечных) диапазона
        /// </summary>
        /// <param name="src">Исходный диапазон</param>
        /// <returns>Нормализованный результат</returns>
        internal static GridCellRange Normalize(GridCellRange src)
        {
            // Each axis is ordered independently. For example, (5,1,2,3) becomes (2,1,5,3).
            return new GridCellRange(System.Math.Min(src.Left, src.Right),
                                     System.Math.Min(src.Top, src.Bottom),
                                     System.Math.Max(src.Left, src.Right),
                                     System.Math.Max(src.Top, src.Bottom));
        }

        /// <summary>
        /// Проверить диапазон на нормализованность (начальные координаты не больше конечных)
        /// </summary>
        /// <param name="src">Проверяемый диапазон</param>
        internal static bool IsNormalized(GridCellRange src)
        {
            // A single-cell range, where Left equals Right and Top equals Bottom, counts as
            // normalized.
            return (src.Left <= src.Right) &&
                   (src.Top <= src.Bottom);
        }

        /// <summary>
        /// Проверить пересекается ли диапазон с другим заданным
        /// </summary>
        /// <param name="range">Диапазон для проверки</param>
        /// <returns>Результат проверки на пересечение</returns>
        internal bool HasIntersection(GridCellRange range)
        {
            return HasIntersection(this, range);
        }

        /// <summary>
        /// Проверить пересекается ли диапазон с другим заданным
        /// </summary>
        /// <param name="a">Первый диапазон для проверки</param>
        /// <param name="b">Второй диапазон для проверки</param>
        /// <returns>Результат проверки на пересечение</returns>
        internal static bool HasIntersection(GridCellRange a, GridCellRange b)
        {
            // Bounds are inclusive, so ranges that share only an edge cell intersect: columns 1..3
            // and 3..5 meet at column 3. The test assumes both ranges are normalized.
            return !((a.Left > b.Right) || (b.Left > a.Right) ||
                     (a.Top > b.Bottom) || (b.Top > a.Bottom));
        }

        /// <summary>
        /// Определить перечечения, если они есть, с другим диапазоном
        /// </summary>
        /// <param name="a">Первый диапазон</param>
        /// <param name="b">Второй диапазон</param>
        /// <returns>Результат пересечения;
        /// в случае если пересечения нет,
        /// результат будет ненормализованным</returns>
        internal static GridCellRange Intersect(GridCellRange a, GridCellRange b)
        {
            // When there is no overlap, at least one axis comes out inverted. For example, columns
            // 1..2 and 4..5 give Left 4 and Right 2. Check Normalized before using the result.
            return new GridCellRange(System.Math.Max(a.Left, b.Left), System.Math.Max(a.Top, b.Top),
                                     System.Math.Min(a.Right, b.Right), System.Math.Min(a.Bottom, b.Bottom));

        }

        /// <summary>
        /// Определить перечечения, если они есть, с другим диапазоном
        /// Результат записывается в текущий
        /// </summary>
        /// <param name="range"></param>
        internal void Intersect(GridCellRange range)
        {
            // This replaces the whole value. Copies taken before the call keep the old bounds.
            this = Intersect(this, range);
        }

        /// <summary>
        /// Проверить на включение ячейки в диапазон
        /// </summary>
        /// <param name="index">Проверяемая ячейка</param>
        /// <returns>Результат проверки на включение</returns>
        internal bool Contains(GridCellIndex index)
        {
            // All four bounds are inclusive. A range with Left above Right or Top above Bottom
            // contains no cell.
            return (Left <= index.X && index.X <= Right) && (Top <= index.Y && index.Y <= Bottom);
        }

        public override bool Equals(object obj)
        {
            return obj is GridCellRange && Equals((GridCellRange)obj);
        }

        public bool Equals(GridCellRange other)
        {
            // Normalized follows entirely from the four coordinates, so two ranges with equal
            // coordinates always agree on it.
            return Left == other.Left &&
                   Top == other.Top &&
                   Right == other.Right &&
                   Bottom == other.Bottom &&
                   Normalized == other.Normalized;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = 1358292595;
                // This hashes every field that Equals compares, so equal ranges always hash
                // equally.
                hashCode = hashCode * -1521134295 + Left.GetHashCode();
                hashCode = hashCode * -1521134295 + Top.GetHashCode();
                hashCode = hashCode * -1521134295 + Right.GetHashCode();
                hashCode = hashCode * -1521134295 + Bottom.GetHashCode();
                hashCode = hashCode * -1521134295 + Normalized.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(GridCellRange left, GridCellRange right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(GridCellRange left, GridCellRange right)
        {
            return !(left == right);
        }
    }
}
