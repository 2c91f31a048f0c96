public static class AppConfig
{
	// Game server address; the player and the tests set it to the server they start.
	public static string ServerURL = string.Empty;

	public static string AppVersion = "1.0.0";
	// 1 = Google Play (KRW, payload flow), 2 = USD store, 3 = other KRW store.
	public static int OSType = 1;
	// 1 = own publisher logo timing, anything else the shorter one.
	public static int publisherOP = 1;
	// GCM sender (project) ids for push registration.
	public static string[] SENDER_IDS = { "000000000000" };
	// Member id of the game's own friend Joy (17 characters like every member id).
	public static string FriendJoyMEMID = "JOY00000000000001";

	// Coins for a first clear with 1, 2 and 3 stars.
	public static int[] puzzleRewardCoin = { 10, 20, 30 };
	public static int puzzleRewardReplayCoin = 5;
	public static int puzzleRewardFailCoin = 2;

	// Mileage cap by map level (0 = use the last entry).
	public static int[] mileageMaxLevel = { 300, 600, 900, 1200, 1500, 1800 };

	// Mileage a finished vehicle mission gives (ServerDataManager.updateVehicleCoin): a resident picked up
	// (CharacterBehavior shows its +10), a tourist dropped off at a landmark.
	public static int missionResidentMileage = 10;
	public static int missionTouristMileage = 20;
	// Mileage a help on a friend's landmark gives the friend (HelpButtonManager shows its +50).
	public static int friendHelpMileage = 50;

	// Gauge points a tapped pet gives, by PetController.petIndex (Roy: 4 pets, Coco: 3 pets).
	public static int[] petRoyHeartPoint = { 5, 7, 10, 15 };
	public static int[] petCoCoItemPoint = { 5, 10, 15 };

	// Planet sector counts that bound the gem bands: band i is [gemSectorLevel[i], gemSectorLevel[i+1]).
	public static int[] gemSectorLevel = { 0, 40, 80, 120, 211 };
	// Random gems per band and gem level 0..2.
	public static int[,] gemGenerateCount = { { 1, 0, 0 }, { 2, 1, 0 }, { 2, 1, 1 }, { 3, 2, 1 } };
	// Gem value by gem type (0 random, 1..4 tile kinds) and gem level 0..2.
	public static int[,] gemTypeVal = { { 1, 2, 3 }, { 1, 2, 3 }, { 2, 3, 5 }, { 2, 4, 6 }, { 3, 5, 8 } };
}
