/*
 * Tests how clsMarkHelper fills {{Field}} and {{Field|format}} placeholders from a DataRow, and
 * how clsFileNameMatcher filters file names. Row builds a one-row table with a string, a date, a
 * decimal, an int and a null column for the placeholder tests. The matcher test feeds patterns
 * separated by semicolons, commas and a line break.
 */
using System;
using System.Data;
using PrilaNor.BISuit.BizLogic.MarkHelper;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// clsMarkHelper with clsFieldPlaceHolder, and clsFileNameMatcher.
    /// </summary>
    public class MarkHelperTests
    {
        private static DataRow Row()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Due", typeof(DateTime));
            table.Columns.Add("Total", typeof(decimal));
            table.Columns.Add("Qty", typeof(int));
            table.Columns.Add("Memo", typeof(string));
            // Memo is DBNull so the tests can see a null value render as nothing.
            return table.Rows.Add("Ann", new DateTime(2024, 2, 9), 1234.5m, 7, DBNull.Value);
        }

        [Fact]
        public void PlaceholdersAreFilledWithFormattedValues()
        {
            string text = clsMarkHelper.ParseStringContentByDataFiled(
                "{{Name}} owes {{Total|0.00}} for {{Qty|000}} items by {{Due|yyyy-MM-dd}}{{Memo}}; {{Name}}", Row(), true);
            // Total 1234.5 with format 0.00 gives 1234.50, Qty 7 with 000 gives 007, and the null
            // Memo adds nothing, so the text ends "2024-02-09; Ann".
            Assert.Equal("Ann owes 1234.50 for 007 items by 2024-02-09; Ann", text);
        }

        [Fact]
        public void MissingFieldsAndBrokenPlaceholders()
        {
            // With false, an unknown field is left as its placeholder text; with true, the same
            // input throws.
            Assert.Equal("Hi {{Nobody}}", clsMarkHelper.ParseStringContentByDataFiled("Hi {{Nobody}}", Row(), false));
            Assert.Throws<Exception>(() => clsMarkHelper.ParseStringContentByDataFiled("Hi {{Nobody}}", Row(), true));
            Assert.Throws<Exception>(() => clsMarkHelper.PickUpFieldPlacerList("Hi {{Name", false));
            Assert.Throws<Exception>(() => clsMarkHelper.PickUpFieldPlacerList("{{|}}", false));
            Assert.Equal("Ann", clsMarkHelper.PickUpFiledValue("Name", Row()));
            Assert.Equal(string.Empty, clsMarkHelper.PickUpFiledValue("Nobody", Row()));
        }

        [Fact]
        public void PlaceholderListKeepsNamesFormatsAndPositions()
        {
            var list = clsMarkHelper.PickUpFieldPlacerList(" {{Due|d}} {{Qty}} ", true);
            Assert.Equal(2, list.Count);
            Assert.Equal("Due", list[0].mFieldName);
            Assert.Equal("d", list[0].mDataFormat);
            // In " {{Due|d}} {{Qty}} " the first placeholder starts at index 1, and "{{Due|d}}" is
            // 9 characters long.
            Assert.Equal(1, list[0].mPosition);
            Assert.Equal(9, list[0].mLength);
            Assert.Equal("{{Qty}}", list[1].mOriPlaceHolder);
            // With true, the word "and" between placeholders makes the call throw, where the
            // space-only gaps above did not.
            Assert.Throws<Exception>(() => clsMarkHelper.PickUpFieldPlacerList("{{Due}} and {{Qty}}", true));
        }

        [Fact]
        public void FileNameFiltersMatchNamesAndExtensions()
        {
            clsFileNameMatcher matcher = new clsFileNameMatcher("*sales*.csv;report*.XLSX,*_final.*\r\n");
            Assert.True(matcher.IsScope("2024_Sales_EU.csv"));
            Assert.True(matcher.IsScope("Report_Q1.xlsx"));
            Assert.True(matcher.IsScope("budget_final.txt"));
            // The name and the extension must match within the same pattern, and no pattern pairs
            // a sales name with xlsx.
            Assert.False(matcher.IsScope("sales.xlsx"));
            Assert.False(matcher.IsScope("noextension"));
            Assert.True(new clsFileNameMatcher("data.csv").IsScope("DATA.CSV"));
            Assert.False(new clsFileNameMatcher("data.csv").IsScope("data2.csv"));

            // A blank filter accepts every name. A pattern with no dot, or with an empty
            // extension, is rejected with clsException.
            Assert.True(new clsFileNameMatcher(" ").IsScope("anything"));
            Assert.True(new clsFileNameMatcher("*.*").IsScope("a.b"));
            Assert.Throws<PrilaNor.BISuit.Framework.clsException>(() => new clsFileNameMatcher("csv"));
            Assert.Throws<PrilaNor.BISuit.Framework.clsException>(() => new clsFileNameMatcher("a.csv;*."));
        }
    }
}
