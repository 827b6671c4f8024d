/*
 * Shader styles for transition effects, from Fade at 0 to Texture.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
	public enum TransitionsFXShaders 
	{
        Fade,
        Circle,
        Shutters,
        Wipe,
        Blinds,
        Texture
    }
}
