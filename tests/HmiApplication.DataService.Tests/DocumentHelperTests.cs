namespace HmiApplication.DataService.Tests
{
    using System;
    using System.Linq;
    using HmiApplication.DataService.Mappings;
    using HmiApplication.DataService.Models.Documents;
    using Xunit;

    /// <summary>
    /// The bind and alarm filter rules of DocumentHelper that api/tgml/document-content-list-cache rests on.
    /// </summary>
    public class DocumentHelperTests
    {
        [Fact]
        public void ABindInAGroupByComponentGivesAnAlarmKeyAndOneOutsideGivesColonAndItsName()
        {
            var list = Parse("<Tgml><Component Name=\"Pump.A\" Id=\"c1\" GroupBy=\"Area\" InstanceId=\"3\"><Bind Name=\"Run\"/></Component><Bind Name=\"Plant.Status\"/></Tgml>");

            // The alarm key is "component:bind.instance.groupby", and dots in the component name
            // become '_'. A bind outside every component gives ':' and its name with empty parts.
            // Ordinal order puts ':' before 'P'.
            Assert.Equal(new[] { ":Plant.Status..", "Pump_A:Run.3.Area" }, list.TgmlAlarm.Keys.OrderBy(key => key, StringComparer.Ordinal));
        }

        [Fact]
        public void AUseWhoseSourceContentNamesAComponentsIdRenamesItsBinds()
        {
            var list = Parse("<Tgml><Component Name=\"Definition\" Id=\"c1\" GroupBy=\"Area\"><Bind Name=\"Run\"/></Component><Use Name=\"Pump7\" SourceContent=\"#c1\"/></Tgml>");

            Assert.Equal("Pump7.Run", list.TgmlBind["Pump7.Run"]);
            Assert.DoesNotContain(list.TgmlBind.Keys, key => key.StartsWith("Definition"));
            // With no InstanceId the instance part is a single space, unlike the empty parts of a
            // bind outside any component.
            Assert.Equal(new[] { "Pump7:Run. .Area" }, list.TgmlAlarm.Keys);
        }

        [Fact]
        public void AnEarlierComponentNamesNoLaterBindOutsideIt()
        {
            Assert.Equal(new[] { "Pump.Run", "Status" }, Parse("<Tgml><Component Name=\"Pump\"><Bind Name=\"Run\"/></Component><Bind Name=\"Status\"/></Tgml>").TgmlBind.Keys.OrderBy(key => key, StringComparer.Ordinal));
            // In the second case the unnamed component between "Definition" and the Use keeps
            // "Flow" from being renamed to "Pump7.Flow".
            Assert.DoesNotContain("Pump7.Flow", Parse("<Tgml><Component Name=\"Definition\" Id=\"c1\"><Bind Name=\"Run\"/></Component><Component><Bind Name=\"Flow\"/></Component><Use Name=\"Pump7\" SourceContent=\"#c1\"/></Tgml>").TgmlBind.Keys);
        }

        [Fact]
        public void ARepeatedBindKeyGetsANumberedSuffix()
        {
            var list = Parse("<Tgml><Component Name=\"A\"><Bind Name=\"Run\"/><Bind Name=\"Run\"/></Component></Tgml>");

            Assert.Equal("A.Run", list.TgmlBind["A.Run"]);
            var repeat = list.TgmlBind.Single(bind => bind.Key != "A.Run");
            // Only the shape of the suffix is fixed here. The repeat's value is the bare bind
            // name.
            Assert.Matches(@"^A\.Run\d+$", repeat.Key);
            Assert.Equal("Run", repeat.Value);
        }

        private static TgmlDocumentContentList Parse(string tgml)
        {
            return new DocumentHelper().GetTGMLBindLinkAlarmFilter(tgml).Result;
        }
    }
}
