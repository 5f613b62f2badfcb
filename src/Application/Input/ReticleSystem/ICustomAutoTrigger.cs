/*
 * Lets a component supply its own reset delay as a float.
 */
namespace LannoLor.Application.Input.ReticleSystem
{
    public interface ICustomAutoTrigger
    {
        float ResetDelay { get; }
    }
}
