/*
 * Lets a component expose its own dwell time as a float.
 */
namespace LannoLor.Application.Input.ReticleSystem
{
    public interface ICustomDwellTime
    {
        float CustomDwellTime { get; }
    }
}
