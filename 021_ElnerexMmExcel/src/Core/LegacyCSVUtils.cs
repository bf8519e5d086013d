using System;

namespace Elnerex.MmExcel.Core
{
    /// <summary>
    /// Методы для работы с CSV в формате с разделителем Tab устаревшей версии плагина
    /// </summary>
    class LegacyCSVUtils
    {
        private const string c_progressFormat = "{0:F4}";

        /// <summary>
        /// Получить значение типа прогресса задачи для сохранения в CSV устаревшей версии плагина
        /// </summary>
        /// <param name="progress">Значение прогресса для конвертации;
        /// если значение не определено (отрицательное или не число)
        /// значение прогресса вернется пустой строкой</param>
        /// <returns>Результат конвертации</returns>
        internal static string ProgressString(double progress)
        {
            // The negated comparison also rejects NaN, which fails every comparison. Both -1 and
            // NaN give an empty string.
            if (!(progress >= 0))
            {
                return string.Empty;
            }

            // The value is divided by 100 and printed with four decimals, so 50 becomes "0.5000".
            // The current culture supplies the decimal separator.
            return String.Format(c_progressFormat, progress / 100);
        }
    }
}
