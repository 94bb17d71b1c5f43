/*
 * Checks lookups on clsDBMappingStructureSet. Source and destination names are matched without
 * regard to case, a source name added twice resolves to the earlier item, and unknown names give
 * null.
 */
using PrilaNor.BISuit.BizLogic.ServiceManagement;
using Xunit;

namespace BISuit.Tests
{
    public class MappingStructureTests
    {
        [Fact]
        public void LookupsIgnoreCaseAndTakeTheFirstMapping()
        {
            clsDBMappingStructureSet set = new clsDBMappingStructureSet();
            set.AddMappingItem("Amount", "0.00", "AmountA", "decimal");
            set.AddMappingItem(new clsDBMappingStructure("amount", null, "AmountB", "float"));
            set.AddMappingItem("Day", "yyyyMMdd", "BizDay", "date");

            Assert.Equal(3, set.Count());
            Assert.True(set.IsExistForSrcField("AMOUNT"));
            Assert.True(set.IsExistForDstField("bizday"));
            // "Amount" exists only as a source name here, so the destination lookup does not find
            // it.
            Assert.False(set.IsExistForDstField("Amount"));
            Assert.Equal("AmountA", set.GetSrcField("amount").mDstFieldName);
            Assert.Equal("float", set.GetDstField("AMOUNTB").mDstDBFieldType);
            Assert.Null(set.GetSrcField("Other"));
            Assert.Null(set.GetDstField("Other"));
        }
    }
}
