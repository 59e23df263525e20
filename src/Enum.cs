/// <summary>
/// Global enumerations used across the program: process status, rig and character template IDs,
/// scenes and mini games, variable comparisons and operations, sound effects and visibility
/// actions. Several enums use explicit values to start numbered blocks, and the members after each
/// one count upward from it.
/// </summary>
public enum ProcessState
{
	IDLE,
	BUSY,
	SUCCESS,
	ERROR,
};
public enum RigID
{
    NONE, 
    /// <summary>
    /// MALE starts at 10, so MALE_FAT is 11 and PH_CHILD is 17.
    /// </summary>
    MALE = 10, MALE_FAT, FEMALE, FEMALE_FAT, TEENAGER, CHILD, PH_ADULT, PH_CHILD, 
    QUADRUPED_LARGE = 100, QUADRUPED_MEDIUM, QUADRUPED_SMALL, QUADRUPED_TINY, 
    /// <summary>
    /// BIPED_LARGE is 150, so TURTLE, the last in this block, is 154.
    /// </summary>
    BIPED_LARGE = 150, BIPED_MEDIUM, BIPED_SMALL, BIPED_TINY, TURTLE, 
    BIRD = 200, 
    OTHER = 1000
};
public enum SettingsValue
{
	UNCHANGED,
	TRUE,
	FALSE
};
public enum TemplateID
{
    Invalid = -2,
    UserDefinedAvatar = -1,
    /// <summary>
    /// This continues upward from UserDefinedAvatar's -1, so None is 0 and MaleAvatar is 1.
    /// </summary>
    None,
    MaleAvatar, FemaleAvatar,
    Captain, Cook, Doctor, EvilMerchant, xxx, 
    Guard_FatCronie, Guard_BufCronie, Guard_SlaveGurad, 
    King, Sailor1, Sailor2, Sister, Slave1, Slave2, Slave3, 
    Slave_Lashed, Slave_Roman, Slave_Asian, Slave_Boy, Slave_Girl,
    Mouse_Docks, Slave_GuardYoung, Mouse_GUI,
    /// <summary>
    /// Starts a new block at 100, so Pigeon is 107 and SickSlave1 is 108.
    /// </summary>
    SlaveMan = 100, SlaveWoman, VillageWoman1, VillageWoman2,
    WillageOldMan, Rat, Chicken, Pigeon, SickSlave1,
    NavigatorPirate = 200, NavigatorPirateFast
}
public enum RotationType
{
	SET_ROTATION,
	LOOK_AT_POINT,
	LOOK_AT_OBJECT
};
public enum Scene
{
	ConversationTest = -1,
	None = 0,
	MerchantsOffice,
	Docks,
	Barracoon,
	Fort_Ext,
	Fort_Int,
	Ship_Back,
	Ship_Front,
	Ship_CptCabin,
	Ship_BelowDeck,
	Ship_Cargohold,
	Beach,
	ChiefsHut_Ext,
	ChiefsHut_Int,
	CS_Happy,
	CS_Sad,
	EndScene,
	CS_Sister,
	CS_Intro,
	SGI_Intro,
	
	//Mini games
	Navigator = 80,
	/// <summary>
	/// Counts up from Navigator = 80, so Navigator2 is 81 and Stacking is 87.
	/// </summary>
	Navigator2,
	Navigator3,
	Flower,
	Mayhem,
	Memory,
	SpotTheDifference,
	Stacking
};
public enum VARIABLE_CONDITION
{
	NONE,
	IF,
	IF_NOT,
	GREATER_THEN,
	LESS_THEN,
	EQUAL,
	GREATER_THEN_EQUAL,
	LESS_THEN_EQUAL,
};
public enum ProgressBarAlignment
{
	LEFT,
	RIGHT
};
public enum SoundEffect
{
	CLICK_BUTTON,
	CLICK_HARD,
	CLICK_PAPER,
	CLICK_PAPER_HARD,
	TAB_FLIP,
	BOOK_FLIP,
	JOURNAL_CLOSE,
	PAGE_FLIP,
	PIN_SELECT,
	ARGUMENT_RECEIVED,
	ARGUMENT_CORRECT,
	ARGUMENT_WRONG,
	HEARTBEAT,
	NOTIFICATION
};
public enum VariableOperation
{
	SET,
	CLEAR,
	ASSIGN,
	MODIFY
}
public enum VisibilityType
{
	SHOW,
	HIDE,
	SHOW_PROP,
	HIDE_PROP
}
