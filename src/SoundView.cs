/*
 * Maps sound and voice names to resource paths grouped by folder (bgm, base, make, vo). It also
 * offers two helpers that pick a random praise voice path, and gives view classes a base that
 * plays popup and click effects through AudioManager. Callers read the static string fields and
 * hand the paths to AudioManager, as SoundView does; nothing here loads a clip or checks that a
 * path exists. The fields are static and not readonly, so assigning one at runtime changes the
 * path every later caller sees, including the helper lists.
 */
using UnityEngine;


/// <summary>
/// Holds only static members and is used without creating an instance. Each value is a folder/name
/// path written without a file extension.
/// </summary>
public class SoundConifgs
{
	#region BGM
	/// <summary>
	/// Background music paths live under the bgm folder, apart from the one-shot effects below.
	/// </summary>
	public static string Bgm_make = "bgm/bgm_make";
	public static string Bgm_home = "bgm/bgm_home";
	#endregion


	#region base
	public static string Sound_ClickBtn = string.Empty;
	public static string Sound_Select = string.Empty;
	public static string Sound_Unlock = string.Empty;
	/// <summary>
	/// Sound_reset reuses the base/select path, so a reset plays the same clip as a file named
	/// select. They are separate fields, so changing one does not change the other.
	/// </summary>
	public static string Sound_reset = "base/select";
	public static string Sound_next = "base/next";
	public static string Sound_previous = "base/previous";
	public static string Sound_Bite = "base/bite";
	public static string Sound_Camera = "base/camera";
	public static string Sound_Drink = "base/drink";
	public static string Sound_Eat_cream = "base/eat_cream";
	#endregion

	#region  make
	/// <summary>
	/// Effect paths for the making steps all sit under the make folder. The field name after Sound_
	/// matches the file name, so renaming a file means changing the matching string here.
	/// </summary>
	public static string Sound_plastic_bag = "make/plastic_bag";
	public static string Sound_bling = "make/bling";
	public static string Sound_bottle_open = "make/bottle_open";
	public static string Sound_alarm_warning = "make/alarm_warning";
	public static string Sound_bar_in = "make/bar_in";
	public static string Sound_bread_fall = "make/bread_fall";
	/// <summary>
	/// This is the clip SoundView.onClick plays.
	/// </summary>
	public static string Sound_click_button = "make/click_button";
	public static string Sound_clock_wind_up = "make/clock_wind_up";
	public static string Sound_cut_food = "make/cut_food";
	public static string Sound_ding = "make/ding";
	public static string Sound_drag_corn = "make/drag_corn";
	public static string Sound_egg_break = "make/egg_break";
	public static string Sound_fall_down = "make/fall_down";
	public static string Sound_fall_water = "make/fall_water";
	public static string Sound_freezer_running = "make/freezer_running";
	public static string Sound_hit_glass = "make/hit_glass";
	public static string Sound_ice_craking = "make/ice_craking";
	public static string Sound_ice_fall = "make/ice_fall";
	public static string Sound_liquid_hit = "make/liquid_hit";
	public static string Sound_liquid_mix = "make/liquid_mix";
	public static string Sound_loading_1 = "make/loading_1";
	public static string Sound_loading_2 = "make/loading_2";
	public static string Sound_loading_3 = "make/loading_3";
	public static string Sound_magic_effect = "make/magic_effect";
	public static string Sound_moving_glass = "make/moving_glass";
	public static string Sound_open_close_door_cone = "make/open_close_door_cone";
	public static string Sound_open_close_door = "make/open_close_door";
	/// <summary>
	/// SoundView plays this clip for both opening and closing a view.
	/// </summary>
	public static string Sound_popup = "make/popup";
	public static string Sound_pour_cereal = "make/pour_cereal";
	public static string Sound_pour_corn_kernal = "make/pour_corn_kernal";
	public static string Sound_pour_flour = "make/pour_flour";
	public static string Sound_pouring_juice = "make/pouring_juice";
	public static string Sound_pouring_sauce = "make/pouring_sauce";
	public static string Sound_press_keyboard = "make/press_keyboard";
	public static string Sound_rolling_pin_fall = "make/rolling_pin_fall";
	public static string Sound_rolling_pin = "make/rolling_pin";
	public static string Sound_rubbing = "make/rubbing";
	public static string Sound_salt_shaker = "make/salt_shaker";
	public static string Sound_shake_bowl = "make/shake_bowl";
	public static string Sound_shake_sprinkles = "make/shake_sprinkles";
	public static string Sound_shake = "make/shake";
	public static string Sound_slide_sight = "make/slide_sight";
	public static string Sound_slushy_cup = "make/slushy_cup";
	public static string Sound_spoon_ice_cone = "make/spoon_ice_cone";
	public static string Sound_spoon_icecream = "make/spoon_icecream";
	public static string Sound_spoon = "make/spoon";
	public static string Sound_tool_slide = "make/tool_slide";
	public static string Sound_water_boiling = "make/water_boiling";
	public static string Sound_water_drop = "make/water_drop";
	public static string Sound_open_glass_cover = "make/open_glass_cover";
	public static string Sound_handeled_ice_crusher = "make/handeled_ice_crusher";
	public static string Sound_open_lid = "make/open_lid";
	public static string Sound_paper_tear = "make/paper_tear";
	public static string Sound_hit = "make/hit";
	public static string Sound_loading_decoration = "make/loading_decoration";
	#endregion
	#region  story
	/// <summary>
	/// Story voice lines run from story0 to story8, nine paths under vo alongside the home line.
	/// </summary>
	public static string Vo_home_them = "vo/home_them";
	public static string Vo_story0 = "vo/story0";
	public static string Vo_story1 = "vo/story1";
	public static string Vo_story2 = "vo/story2";
	public static string Vo_story3 = "vo/story3";
	public static string Vo_story4 = "vo/story4";
	public static string Vo_story5 = "vo/story5";
	public static string Vo_story6 = "vo/story6";
	public static string Vo_story7 = "vo/story7";
	public static string Vo_story8 = "vo/story8";
	#endregion
	#region  dessert name
	/// <summary>
	/// Dessert name lines; every path from here to the end of the field list is under the vo
	/// folder.
	/// </summary>
	public static string Vo_galaxy_frappuccino = "vo/galaxy_frappuccino";
	public static string Vo_icecream_cupcake = "vo/icecream_cupcake";
	public static string Vo_icecream_sundae = "vo/icecream_sundae";
	public static string Vo_yogurt_swirl = "vo/yogurt_swirl";
	#endregion
	#region  dessert
	public static string Vo_icecream = "vo/icecream";
	public static string Vo_cupcakes_cute = "vo/cupcakes_cute";
	public static string Vo_sundae_lovely = "vo/sundae_lovely";
	#endregion

	#region  step
	//scoop1
	public static string Vo_add_slushy_cup = "vo/add_slushy_cup";
	/// <summary>
	/// The scoop and cream groups are sorted by the step comment above each block. Each field name
	/// after Vo_ matches its file name, except Vo_.
	/// </summary>
	public static string Vo_dont_cut_fingers = "vo/dont_cut_fingers";
	public static string Vo_slushy_ready_soon = "vo/slushy_ready_soon";


	//scoop2
	public static string Vo_pour_slushy_machine = "vo/pour_slushy_machine";
	public static string Vo_marshmallows_lovely = "vo/marshmallows_lovely";

	//scoop3
	public static string Vo_yogurt_swirl_favorite_desserts = "vo/yogurt_swirl_favorite_desserts";
	public static string Vo_pile_yogurt_icecream = "vo/pile_yogurt_icecream";

	//scoop4
	public static string Vo_see_all_cups = "vo/see_all_cups";
	public static string Vo_yogurt_swirl_available = "vo/yogurt_swirl_available";

	//scoop5
	public static string Vo_begin_icecreams1 = "vo/begin_icecreams1";
	public static string Vo_begin_icecreams2 = "vo/begin_icecreams2";

	//candySyrup
	public static string Vo_choose_candy_syrup = "vo/choose_candy_syrup";

	//coloring
	public static string Vo_add_coloring = "vo/add_coloring";
	public static string Vo_galaxy_frappuccino_beautiful = "vo/galaxy_frappuccino_beautiful";

	//lid
	public static string Vo_dont_forget_lid_on = "vo/dont_forget_lid_on";

	//straw
	public static string Vo_choose_straw = "vo/choose_straw";
	public static string Vo_make_cake_icecream = "vo/make_cake_icecream";
	public static string Vo_dye_mixture_color = "vo/dye_mixture_color";


	//cream1
	public static string Vo_make_unicorn_horn = "vo/make_unicorn_horn";
	public static string Vo_icecream_maker_ready = "vo/icecream_maker_ready";
	public static string Vo_all_fancy_sprinkles = "vo/all_fancy_sprinkles";

	//cream2
	public static string Vo_assemble_icecream_maker = "vo/assemble_icecream_maker";
	public static string Vo_cut_fruits_first = "vo/cut_fruits_first";
	/// <summary>
	/// Vo_ holds the same path as Vo_add_coloring, so playing either field gives the same clip.
	/// </summary>
	public static string Vo_ = "vo/add_coloring";
	public static string Vo_pour_icecream_mold = "vo/pour_icecream_mold";

	//cream3
	public static string Vo_make_icy_slushy_cream = "vo/make_icy_slushy_cream";
	public static string Vo_add_fluorescent_coloring = "vo/add_fluorescent_coloring";
	public static string Vo_add_it_cup = "vo/add_it_cup";

	//cream4
	public static string Vo_bake_food_30minutes =  "vo/bake_food_30minutes";
	/// <summary>
	/// From here the cream4 block also holds the general praise lines that GreateChoice and GoodJob
	/// draw from, such as Vo_great, Vo_nice and Vo_good_job.
	/// </summary>
	public static string Vo_cant_wait_try = "vo/cant_wait_try";
	public static string Vo_choose_cupcake_decorate = "vo/choose_cupcake_decorate";
	public static string Vo_choose_desserts_first = "vo/choose_desserts_first";
	public static string Vo_choose_fancy_cups = "vo/choose_fancy_cups";
	public static string Vo_choose_glow_straw = "vo/choose_glow_straw";
	public static string Vo_decorate_milkshake_cup = "vo/decorate_milkshake_cup";
	public static string Vo_delicious = "vo/delicious";
	public static string Vo_dye_cake_mixture_fluorescent = "vo/dye_cake_mixture_fluorescent";
	public static string Vo_fabulous = "vo/fabulous";
	public static string Vo_finish_pattern = "vo/finish_pattern";
	public static string Vo_glow_cotton_candy_cool = "vo/glow_cotton_candy_cool";
	public static string Vo_glow_cotton_candy = "vo/glow_cotton_candy";
	public static string Vo_glow_cupcake_happiness = "vo/glow_cupcake_happiness";
	public static string Vo_glow_cupcake = "vo/glow_cupcake";
	/// <summary>
	/// The path keeps the capital G of Glow_dark_party exactly as the field name does.
	/// </summary>
	public static string Vo_Glow_dark_party = "vo/Glow_dark_party";
	public static string Vo_glow_icecream_lovely = "vo/glow_icecream_lovely";
	public static string Vo_glow_icecream = "vo/glow_icecream";
	public static string Vo_glow_milkshake = "vo/glow_milkshake";
	public static string Vo_beautiful = "vo/beautiful";
	public static string Vo_good_job = "vo/good_job";
	public static string Vo_good = "vo/good";
	public static string Vo_great_choice = "vo/great_choice";
	public static string Vo_great_job = "vo/great_job";
	public static string Vo_great = "vo/great";
	public static string Vo_having_fun_party = "vo/having_fun_party";
	public static string Vo_how_make_desserts = "vo/how_make_desserts";
	public static string Vo_icecream_balls_collapse = "vo/icecream_balls_collapse";
	public static string Vo_icecream_cone_ready_soon = "vo/icecream_cone_ready_soon";
	public static string Vo_keep_stir_smooth = "vo/keep_stir_smooth";
	public static string Vo_make_milkshake = "vo/make_milkshake";
	public static string Vo_make_with_fluorescent_icrecream = "vo/make_with_fluorescent_icrecream";
	public static string Vo_make_with_fluorescent = "vo/make_with_fluorescent";
	public static string Vo_many_glow_things = "vo/many_glow_things";
	public static string Vo_new_message = "vo/new_message";
	public static string Vo_nice = "vo/nice";
	public static string Vo_party_so_cool = "vo/party_so_cool";
	public static string Vo_party_start_tonight = "vo/party_start_tonight";
	public static string Vo_pour_cake_mixture_cup = "vo/pour_cake_mixture_cup";
	public static string Vo_pour_icecream_mixture_mold = "vo/pour_icecream_mixture_mold";
	public static string Vo_sieve_flour = "vo/sieve_flour";
	public static string Vo_so_many_flavors = "vo/so_many_flavors";
	public static string Vo_start_new_flavor = "vo/start_new_flavor";
	public static string Vo_start_right_now = "vo/start_right_now";
	public static string Vo_such_glow_decorations = "vo/such_glow_decorations";
	public static string Vo_sweet = "vo/sweet";
	public static string Vo_talented = "vo/talented";
	public static string Vo_time_decorate = "vo/time_decorate";
	public static string Vo_try_automatic_mixer = "vo/try_automatic_mixer";
	public static string Vo_try_mini_processor = "vo/try_mini_processor";
	public static string Vo_well_done = "vo/well_done";
	public static string Vo_yummy = "vo/yummy";
	#endregion
	/// <summary>
	/// Returns one of eight praise voice paths, each with chance 1/8. Calls are independent, so the
	/// same line can come up twice in a row.
	/// </summary>
	static public string GreateChoice()
	{
		// The array is built on every call from the current field values, so it reflects any
		// runtime reassignment of those fields.
		var list = new string[] {
			Vo_great,
			Vo_great_choice,
			Vo_fabulous,
			Vo_nice,
			Vo_talented,
			Vo_good,
			Vo_yummy,
			Vo_delicious,
		};
		// The int overload of Random.Range excludes its upper bound, so index runs from 0 to
		// list.Length - 1. With these 8 entries, a roll of 7 returns Vo_delicious, and 8 cannot
		// occur.
		int index = UnityEngine.Random.Range(0, list.Length);
		return list [ index ];
	}
	/// <summary>
	/// Draws from a larger set of eleven lines, each with chance 1/11. Seven are shared with
	/// GreateChoice, while Vo_sweet, Vo_good_job, Vo_beautiful and Vo_great_job appear only here.
	/// </summary>
	static public string GoodJob()
	{
		var list = new string[] {
			Vo_great,
			Vo_sweet,
			Vo_fabulous,
			Vo_nice,
			Vo_talented,
			Vo_good,
			Vo_yummy,
			Vo_delicious,
			Vo_good_job,
			Vo_beautiful,
			Vo_great_job,
		};
		// Same exclusive upper bound as above: index 0 gives Vo_great and index 10 gives
		// Vo_great_job.
		int index = UnityEngine.Random.Range(0, list.Length);
		return list [ index ];
	}
}

/// <summary>
/// Subclasses inherit the protected helpers and may override the empty virtual Start. Each helper
/// sends one fixed path to AudioManager.Instance.PlaySoundEffect with the same two trailing
/// arguments.
/// </summary>
public class SoundView : MonoBehaviour
{
	// Use this for initialization
	protected virtual void Start()
	{
	}
	/// <summary>
	/// Looks up AudioManager.Instance on each call rather than caching it, so the current instance
	/// is always used.
	/// </summary>
	protected void onOpen()
	{
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_popup, 0f, 1f);
	}
	/// <summary>
	/// Plays the same Sound_popup path as onOpen, so opening and closing a view sound alike.
	/// </summary>
	protected  void onClose()
	{
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_popup, 0f, 1f);
	}
	/// <summary>
	/// Uses Sound_click_button from the make group rather than Sound_ClickBtn from the base group.
	/// </summary>
	protected  void onClick()
	{
		AudioManager.Instance.PlaySoundEffect(SoundConifgs.Sound_click_button, 0f, 1f);
	}
}
