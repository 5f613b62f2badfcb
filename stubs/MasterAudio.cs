// Stand-in for Master Audio (Asset Store): the audio event group type that ICustomEventReceiver names.
namespace DarkTonic.MasterAudio
{
    public class AudioEventGroup
    {
    }
}
