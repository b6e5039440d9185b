/// <summary>
/// Shared string settings read across the game: external page addresses opened by menu buttons,
/// scene names passed to the loaders, and tags checked against objects by triggers and lookups.
/// FREEZE_TIME is the tiny time scale GameController applies while paused, so game time nearly
/// stops without being exactly zero.
/// </summary>
public static class Constants
{
	public static string FB_LINK = "https://www.facebook.com/ExampleStudio/";
	public static string VK_LINK = "https://vk.com/example_studio";
	public static string RATE_LINK = "https://play.google.com/store/apps/details?id=com.ExampleStudio.GangsterStreets";
	public static string ACC_LINK_GP = "https://play.google.com/store/apps/developer?id=Example%20Studio";
	public static string ACC_LINK_IOS = "https://itunes.apple.com/us/developer/example-developer/id0000000000";
	public static string ACC_LINK_AM = "https://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Example%20Studio&node=2350149011";
	public static string INIT_SCENE = "Init";
	public static string MENU_SCENE = "Menu";
	public static string GAME_SCENE = "Level05";
	public static string PLAYER_TAG = "Player";
	public static string PEOPLE_TAG = "Human";
	public static string BULLET_TAG = "Bullet";
	public static string MAIN_TAG = "MAIN";
	public static string VEHICLE_TAG = "Vehicle";
	public static string CAMERA_TAG = "MainCamera";
	public static float FREEZE_TIME = 1E-09f;
}
