/*
 * Builds clsQuery objects in memory and checks the T-SQL their ToString returns against expected
 * text. The cases cover select with top, distinct, group and order; the count wrapper; function
 * select items; table aliases; where items and nested sets; IN lists; culture-independent numbers;
 * and insert, update and delete. Sql collapses every whitespace run to one space and trims, so
 * only the tokens and their order have to match, not the builder's line breaks or padding.
 * NewQuery gives each test a query of the chosen operation over [COMM].[User].
 */
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using PrilaNor.BISuit.DataAccess;
using Xunit;

namespace BISuit.Tests
{
    /// <summary>
    /// The T-SQL that clsQuery and its table, select, where, update, order and group sets make.
    /// </summary>
    public class QueryTests
    {
        private static string Sql(string text)
        {
            // Example: "Select  *\r\n From [dbo].[Item] " becomes "Select * From [dbo].[Item]";
            // case and punctuation still have to match exactly.
            return Regex.Replace(text, @"\s+", " ").Trim();
        }

        private static clsQuery NewQuery(enuQueryOperate operate)
        {
            clsQuery query = new clsQuery(operate);
            query.mTableSet.AddTblItem(new clsTblItem("COMM", "User"));
            return query;
        }

        [Fact]
        public void SelectAddsOrderFieldsTopDistinctAndGroups()
        {
            clsQuery query = NewQuery(enuQueryOperate.enuSelect);
            query.mSelectSet.mTopNum = 5;
            query.mSelectSet.mIsDistinct = true;
            query.mSelectSet.AddSelItem("Name", "n");
            // The expected output writes this item as Count(*) without brackets, while the plain
            // item above becomes [Name]; the third argument is the only difference between the two
            // calls.
            query.mSelectSet.AddSelItem("Count(*)", "Qty", true);
            query.mGroupBySet.AddGroupBy(new clsGroupByItem("u", "Name"));
            // Order fields missing from the select list are appended to it: Age shows up as ,[Age]
            // after the selected items, while Name, already selected, is not added a second time.
            query.mOrderBySet.AddOrderBy("Name");
            query.mOrderBySet.AddOrderBy("Age", true);

            Assert.Equal("Select distinct Top 5 [Name] as n,Count(*) as Qty,[Age] From [COMM].[User] Group By u.Name Order By [Name] , [Age] DESC",
                Sql(query.ToString()));
            // Without a select list every column is read, from dbo when no schema is given.
            clsQuery all = new clsQuery();
            all.mTableSet.AddTblItem(new clsTblItem("Item"));
            Assert.Equal("Select * From [dbo].[Item]", Sql(all.ToString()));
        }

        [Fact]
        public void CountWrapsTheSelectWithItsGroupButWithoutOrder()
        {
            clsQuery query = NewQuery(enuQueryOperate.enuSelect);
            query.mSelectSet.AddSelItem("Name");
            // A numeric value is compared as IsNull([IsDeleted],0) = 0, so NULL columns count as
            // zero.
            query.mWhereSet.AddItem("IsDeleted", 0);
            query.mOrderBySet.AddOrderBy("Name");
            query.mGroupBySet.AddGroupBy(new clsGroupByItem("Name"));

            // Passing true as the second argument wraps the whole select, its group included, in a
            // counting outer query aliased T; the Order By added above is left out.
            Assert.Equal("Select Count(*) as iCount from ( Select [Name] From [COMM].[User] Where IsNull([IsDeleted],0) = 0 Group By Name ) as T",
                Sql(query.ToString(enuQueryOperate.enuSelect, true)));
        }

        [Fact]
        public void FunctionItemsWriteTheirAliasOnceAfterTheCall()
        {
            // Traced against the output: u is the prefix written before the bracketed field, and
            // Qty is the alias written once after the closing parenthesis.
            Assert.Equal("Count(u.[UserID] ) as Qty", Sql(new clsFunSelItem(enuSQLFun.enuCount, "UserID", string.Empty, string.Empty, string.Empty, "u", "Qty", false).ToString()));
            Assert.Equal("IsNull([Age] ,0) as Age", Sql(new clsFunSelItem(enuSQLFun.enuIsNull, "Age", "Age", "0", string.Empty, false).ToString()));
            Assert.Equal("[Name] as n", Sql(new clsFunSelItem(enuSQLFun.enuNone, "Name", "n", string.Empty, string.Empty, true).ToString()));
            // Without a style the Convert has two arguments.
            Assert.Equal("Convert(varchar,[Hire] )", Sql(new clsFunSelItem(enuSQLFun.enuConvert, "Hire", "varchar").ToString()));
            // The fourth argument becomes the third Convert argument and is written as given.
            Assert.Equal("Convert(varchar,[Hire] ,112) as Day", Sql(new clsFunSelItem(enuSQLFun.enuConvert, "Hire", "Day", "varchar", "112", false).ToString()));
        }

        [Fact]
        public void TableItemsOfAJoinKeepTheirAlias()
        {
            Assert.Equal("[dbo].[User] as u", Sql(new clsTblItem(enuSQLJoinType.enuNone, "User", "u").ToString()));
        }

        [Fact]
        public void WhereItemsJoinByTheirSetAndQuoteValues()
        {
            clsQuery query = NewQuery(enuQueryOperate.enuSelect);
            // The apostrophe is doubled in the literal, giving 'O''Brien', and the column is
            // wrapped as IsNull([Name], '' ).
            query.mWhereSet.AddItem("Name", "O'Brien");
            // false makes the items of this nested set join with OR, as the parenthesised group in
            // the expected text shows; the outer set joins with AND.
            clsWhereSet keys = new clsWhereSet(false);
            keys.AddItem("Email", enuSQLCompare.enuLikeAll, "a_b");
            // LikeLeft puts the % before the value ('%dom'), LikeRight after it ('00%'), and
            // LikeAll on both sides.
            keys.AddItem("NTAccount", enuSQLCompare.enuLikeLeft, "dom");
            keys.AddItem("Phone", enuSQLCompare.enuLikeRight, "00");
            // An empty value drops the item, so no Alias term appears in the expected text.
            keys.AddItem("Alias", enuSQLCompare.enuLikeAll, string.Empty);
            query.mWhereSet.AddItem(keys);
            query.mWhereSet.AddItem("Leave", enuSQLCompare.enuIsNull, false);
            query.mWhereSet.AddItem("Hire", enuSQLCompare.enuIsNotNull, false);
            query.mWhereSet.AddItem("Age", enuSQLCompare.enuBig, 30);
            // The expected text shows this Equal item written with <> rather than =.
            query.mWhereSet.AddItem(new clsWhereItem(enuSQLCompare.enuEqual, true, "Status", "Gone", true));
            query.mWhereSet.AddItem(new clsWhereItem(enuSQLCompare.enuBetween, false, string.Empty, "Level", "1", true, string.Empty, "3", string.Empty, false, "0"));

            Assert.Equal("Select * From [COMM].[User] Where IsNull([Name], '' ) = 'O''Brien' AND [Leave] Is Null AND [Hire] Is Not NULL"
                + " AND IsNull([Age],0) > 30 AND IsNull([Status], '' ) <> 'Gone' AND [Level] Between 1 And 3"
                + " AND ( [Email] Like '%a_b%' OR [NTAccount] Like '%dom' OR [Phone] Like '00%' )",
                Sql(query.ToString()));
            Assert.Equal("IsNull([Name], '' ) = 'Ann'", Sql(new clsWhereItem("Name", "Ann", true).ToString()));
        }

        [Fact]
        public void WhereInListUsesInUpToAHundredValuesAndOrBeyond()
        {
            ArrayList ids = new ArrayList();
            ids.Add(new Hashtable { { "UserID", "a" } });
            ids.Add(new Hashtable { { "UserID", "b'c" } });
            ids.Add(new Hashtable { { "UserID", "" } });
            // Values come from the UserID entry of each Hashtable. The empty third value is left
            // out, b'c has its quote doubled, and the IsNull wrapper writes the column
            // unbracketed.
            Assert.Equal("IsNull(UserID,'') IN ('a','b''c')", new clsWhereItem(ids, "UserID", true).ToString());
            Assert.Equal("IsNull(UserID,'') Not IN ('a','b''c')", new clsWhereItem(ids, "UserID", false).ToString());

            ArrayList many = new ArrayList();
            for (int i = 0; i < 100; i++)
            {
                many.Add(new Hashtable { { "UserID", i.ToString() } });
            }
            // With 100 values the expected text is a parenthesised chain of or-joined equalities
            // from '0' to '99' instead of IN; Not In becomes <> tests joined with and.
            string text = new clsWhereItem(many, "UserID", true).ToString();
            Assert.StartsWith("(IsNull(UserID,'')='0' or IsNull(UserID,'')='1' or", text);
            Assert.EndsWith("IsNull(UserID,'')='99')", text);
            Assert.StartsWith("(IsNull(UserID,'')<>'0' and IsNull(UserID,'')<>'1' and", new clsWhereItem(many, "UserID", false).ToString());

            // When every value is empty, In matches no row and Not In every row.
            ArrayList empty = new ArrayList { new Hashtable { { "UserID", "" } } };
            Assert.Equal("1=0", new clsWhereItem(empty, "UserID", true).ToString());
            Assert.Equal("1=1", new clsWhereItem(empty, "UserID", false).ToString());
        }

        [Fact]
        public void NumbersAreWrittenWithAPointInAnyCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a comma as the decimal separator, so a culture-dependent ToString would
            // write 1,5; the expected text requires 1.5 and 2.25.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                clsQuery query = NewQuery(enuQueryOperate.enuUpdate);
                query.mUpdateSet.AddItem("Rate", 1.5);
                query.mWhereSet.AddItem("Rate", enuSQLCompare.enuSmall, 2.25);
                Assert.Equal("Update [COMM].[User] Set [Rate]=1.5 Where IsNull([Rate],0) < 2.25", Sql(query.ToString()));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void InsertListsFieldsAndValuesWithNullForEmpty()
        {
            clsQuery query = NewQuery(enuQueryOperate.enuInsert);
            query.mUpdateSet.AddItem("UserID", "u1");
            query.mUpdateSet.AddItem("Name", "D'Arcy");
            query.mUpdateSet.AddItem("Age", 42);
            query.mUpdateSet.AddItem("Memo", string.Empty);

            query.mUpdateSet.AddItem("Photo", new byte[] { 0x0A, 0xFF });

            // Strings become N'...' literals with quotes doubled, the empty string becomes NULL,
            // the byte array becomes the hex literal 0x0AFF, and fields keep the order of the
            // AddItem calls.
            Assert.Equal("Insert Into [COMM].[User] ([UserID],[Name],[Age],[Memo],[Photo]) Values (N'u1',N'D''Arcy',42, NULL ,0x0AFF)",
                Sql(query.ToString()));
        }

        [Fact]
        public void UpdateAndDeleteKeepTheirWhereAndComputedFields()
        {
            clsQuery query = NewQuery(enuQueryOperate.enuUpdate);
            query.mUpdateSet.AddItem("Name", "New");
            // The last argument true writes the value raw, giving [Qty]=Qty + 1 instead of a
            // quoted string.
            query.mUpdateSet.AddItem("Qty", "Qty + 1", false, true);
            query.mUpdateSet.AddItem("UserID", "u1");
            // RemoveItem takes UserID back out of the Set list, so the key appears only in the
            // Where clause.
            query.mUpdateSet.RemoveItem("UserID");
            query.mWhereSet.AddItem("UserID", "u1");
            Assert.Equal("Update [COMM].[User] Set [Name]=N'New' , [Qty]=Qty + 1 Where IsNull([UserID], '' ) = 'u1'",
                Sql(query.ToString()));

            // The same query object yields a delete when ToString gets enuDelete: the update set
            // is ignored and the where set is kept.
            Assert.Equal("Delete From [COMM].[User] Where IsNull([UserID], '' ) = 'u1'",
                Sql(query.ToString(enuQueryOperate.enuDelete)));
        }
    }
}
