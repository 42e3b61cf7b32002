namespace MSAPINET{
    public enum DeviceType{
        DT_UNKNOWN =	0,
	    DT_S40     =	1,
	    DT_S60_2   =	2,
	    DT_S60_3   =	3,
	    DT_S80     =	4,
	    DT_7710    =	5
    }
    public enum ConnectionType{
        PCS_USB = 0,            // ActiveSync USB
	    PCS_BT = 1,             // ActiveSync BlueTooth
	    PCS_IRDA = 2,           // ActiveSync Infrared
        PCS_SERIAL = 3,         // ActiveSync Serial
	    FS_USB = 4,             // File Storage over USB
        UNKNOWN = 0xff
    }
    public enum InitializeFlags{
        SHOW_DEFAULT      = 0,
        SHOW_EMPTY_MMC    = 0x00000001, // Show MMC folders
        SHOW_EMPTY_ALL    = 0x00000002, // Show ALL folders.
    }
}
