/*
 * Stores a pricing field tag and a flag saying whether zero is a valid value, and writes incoming
 * string values into Xceed grid cells. DisplayCellValue chooses the path from the cell's column
 * DataType. Long and double columns get the parsed number, and any other type gets the raw string.
 * Text that cannot be parsed blanks the cell to null. Zero also blanks it when zero is not
 * accepted.
 */
using System;
using CALRIRIX.GeneralFunctionLibrary.Fid;
using Xceed.Grid;

namespace CALRIRIX.WatchlistPro
{
    public class BasketColumnDetails
    {
        public BasketColumnDetails(FidTag pricingField, bool acceptZero)
        {
            m_pricingField = pricingField;
            m_acceptZero = acceptZero;
        }

        public FidTag PricingField { get { return m_pricingField; } }
        public bool AcceptZero { get { return m_acceptZero; } }

        private readonly FidTag m_pricingField;
        private readonly bool m_acceptZero;

        public void DisplayCellValue(Cell cell, string value)
        {
            Column curColumn = cell.ParentColumn;

            if (curColumn.DataType == typeof(long))
            {
                SetCellValueInt64(cell, value);
            }
            else if (curColumn.DataType == typeof(double))
            {
                SetCellValueDouble(cell, value);
            }
            else
            {
                cell.Value = value;
            }
        }

        private void SetCellValueDouble(Cell cell, string value)
        {
            if (double.TryParse(value, out double double_val))
            {
                // Math.Abs(x) > double.Epsilon holds for every nonzero double, so only 0.0 and
                // -0.0 count as zero here; with AcceptZero false, "0.00" blanks the cell while
                // "0.0001" is shown.
                if (m_acceptZero || Math.Abs(double_val - 0) > double.Epsilon)
                {
                    cell.Value = double_val;
                }
                else
                {
                    cell.Value = null;
                }
            }
            else
            {
                // Unparsable text such as "n/a" clears the cell rather than keeping its previous
                // value.
                cell.Value = null;
            }
        }
        private void SetCellValueInt64(Cell cell, string value)
        {
            if (long.TryParse(value, out long long_val))
            {
                if (m_acceptZero || long_val != 0)
                {
                    cell.Value = long_val;
                }
                else
                {
                    cell.Value = null;
                }
            }
            else
            {
                // As with doubles, text that is not a valid long, including "1.5" or a value
                // beyond long's range, clears the cell.
                cell.Value = null;
            }
        }
    }
}
