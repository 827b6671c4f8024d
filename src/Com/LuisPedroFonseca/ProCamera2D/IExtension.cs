/*
 * Hook interfaces for camera extensions: callbacks before and after a move, changers for position
 * and size deltas, and overriders for position and size. Each declares its order property under a
 * different name, so one class can implement several hooks and keep a separate order for each.
 */
namespace Com.LuisPedroFonseca.ProCamera2D
{
    public interface IPreMover
    {        
        void PreMove(float deltaTime);

        int PrMOrder { get; set; }
    }

    public interface IPostMover
    {
        void PostMove(float deltaTime);

        int PMOrder { get; set; }
    }

    public interface IPositionDeltaChanger
    {
        UnityEngine.Vector3 AdjustDelta(float deltaTime, UnityEngine.Vector3 originalDelta);

        int PDCOrder { get; set; }
    }

    public interface ISizeDeltaChanger
    {
        float AdjustSize(float deltaTime, float originalDelta);

        int SDCOrder { get; set; }
    }

    public interface IPositionOverrider
    {
        UnityEngine.Vector3 OverridePosition(float deltaTime, UnityEngine.Vector3 originalPosition);

        int POOrder { get; set; }
    }

    public interface ISizeOverrider
    {
        float OverrideSize(float deltaTime, float originalSize);

        int SOOrder { get; set; }
    }
}
