using CalbeRen;
using Xunit;

namespace Tests.CalbeRen
{
    // Linux has no WMI, SMBIOS table or BriveriaSignCheck.dll: Core takes the paths it takes on a PC
    // where those reads fail.
    public class CoreTests
    {
        [Fact]
        public void UnreadableHardwareMapsToTheNotebookProductLine()
        {
            Assert.Equal(1000u, Core.Instance.rid_value);
            Assert.Equal("NB", Core.Instance.productLine);
            Assert.False(Core.Instance.bIsMbProduct);
        }

        [Fact]
        public void ProductLineCodeNamesEachBusinessUnit()
        {
            // rid_value is what the constructor read from the hardware (GetBRIVERIA_BU_Code).
            var rid = typeof(Core).GetProperty(nameof(Core.rid_value));
            try
            {
                foreach (var (line, code) in new[] {
                    (BriveriaProductLine.Commerical_AIO, "PT"), (BriveriaProductLine.Commerical_DT, "PF"),
                    (BriveriaProductLine.Commerical_NoteBook, "TX"), (BriveriaProductLine.ROG_NoteBook, "NR"),
                    (BriveriaProductLine.ROG_DT, "PD"), (BriveriaProductLine.MB, "MB"), (BriveriaProductLine.Unknown, "NB") })
                {
                    rid.SetValue(Core.Instance, (uint)line);
                    Assert.Equal(code, Core.Instance.GetBRIVERIA_ProductLineString());
                }
            }
            finally
            {
                rid.SetValue(Core.Instance, (uint)BriveriaProductLine.NoteBook);
            }
        }

        [Fact]
        public void UnreadableSmbiosGivesNoEnclosureType()
        {
            Assert.Equal(0u, Core.Instance.GetSystemEnclosureType());
        }

        [Fact]
        public void NonPortableEnclosureSendsBIWithoutSerialCheck()
        {
            // Enclosure type 0 is none of the portable types, so the serial number is not checked.
            Assert.True(Core.Instance.CheckIfDoSendBI());
        }
    }
}
