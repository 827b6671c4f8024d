// Stand-in for the GameDataEditor namespace (Game Data Editor asset, not available outside Unity): src imports it and uses none of its types.
namespace GameDataEditor
{
}
