/*
 * Presence keys: MAINMENU at 0, then one LEVEL_ entry per level in alphabetical order, so
 * LEVEL_ABOARD is 1 and LEVEL_SUNTAN, the twenty-eighth level, is 28.
 */
namespace Assets.Platforms.Dalvevio.Platform.Commons {
	public enum RichPresence {
		MAINMENU,
	    LEVEL_ABOARD,
	    LEVEL_ACTION,
	    LEVEL_AMBITION,
	    LEVEL_ART,
	    LEVEL_BARBECUE,
	    LEVEL_BATH,
	    LEVEL_CLOUDS,
	    LEVEL_COVERT,
	    LEVEL_DARLING,
	    LEVEL_DIY,
	    LEVEL_EATEN,
	    LEVEL_ENLIGHTENMENT,
	    LEVEL_FITNESS,
	    LEVEL_FUCIUS,
	    LEVEL_GONG,
	    LEVEL_HUNTER,
	    LEVEL_LAUNDRY,
	    LEVEL_MAIL,
	    LEVEL_OCCUPIED,
	    LEVEL_OVERBOARD,
	    LEVEL_PANIC,
	    LEVEL_PEEP,
	    LEVEL_PIANO,
	    LEVEL_PIE,
	    LEVEL_PIG,
	    LEVEL_SHOT,
	    LEVEL_SOFA,
	    LEVEL_SUNTAN
	}
}
