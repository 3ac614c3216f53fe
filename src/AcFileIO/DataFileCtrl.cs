namespace Lorvolin.Bus.AdminConsole.AcFileIO
{
    /// <summary>
    /// Handling of a device's setup file; each device control creates the class of its model
    /// and firmware version (CreateDataFileControl).
    /// </summary>
    public class DataFileCtrl
    {
    }

    /// <summary>
    /// Setup file of the GXD400 decoder, firmware v1.0x.
    /// </summary>
    public class DataFileGxd400V10x : DataFileCtrl
    {
    }

    /// <summary>
    /// Setup file of the HD600 recorder, firmware v2.2x (hd600set.bin / hd600save.bin).
    /// </summary>
    public class DataFileCtrlHd600v22x : DataFileCtrl
    {
    }

    /// <summary>
    /// Setup file of the HD700 recorder, firmware v1.0x (hd700set.bin / hd700save.bin).
    /// </summary>
    public class DataFileCtrlHd700v10x : DataFileCtrl
    {
    }

    /// <summary>
    /// Setup file of the HD700 recorder, firmware v2.2x.
    /// </summary>
    public class DataFileCtrlHd700v22x : DataFileCtrlHd700v10x
    {
    }
}
