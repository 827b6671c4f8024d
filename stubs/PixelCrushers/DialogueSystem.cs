// Stand-in for the PixelCrushers.DialogueSystem namespace (Dialogue System asset, not available outside Unity): src imports it and uses none of its types.
namespace PixelCrushers.DialogueSystem
{
}
