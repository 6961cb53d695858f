/*
 * Plain data holder that the form saves as JSON on close and reads back on load: the mode flags,
 * the checkbox states and the offset texts.
 */
namespace MelvoDex.General
{
    public class Partial3DViewSettings
    {
        public string BottomOffset { get; set; }
        public bool CurrentFloorChecked { get; set; }
        public bool SelectMultiFloorsChecked { get; set; }
        public bool SelectOneFloorChecked { get; set; }
        public bool ShowSectionBox { get; set; }
        public bool Temp3dViewNameSettingChecked { get; set; }
        public string TopOffset { get; set; }       
    }
}
