/*
 * Menu path prefixes for the creator's asset menus. Each group is built on CREATE_MENU, so
 * CREATE_ACTION_MENU is "Match3Creator/Actions/", and each action appends its own name to it.
 */
namespace Match3Engine.NewCreator
{
    public class CreatorConstants
    {
        public const string CREATOR_POPUP_NAME = "CreatorPopup";
        
        public const string CREATE_MENU = "Match3Creator/";
        public const string CREATE_ACTION_MENU = CREATE_MENU + "Actions/";
        public const string CREATE_TOOL_MENU = CREATE_MENU + "Tools/";
        public const string CREATE_OVERLAY_MENU = CREATE_MENU + "Overlay/";
        public const string CREATE_MENU_UTILS = CREATE_MENU + "Utils/";
    }
}
