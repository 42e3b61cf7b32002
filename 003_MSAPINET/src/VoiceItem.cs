/*
 * Builds a managed snapshot of a native MapsService.VoiceItem, reading its id, flag, size, version
 * and text fields through the given pointer once, in the constructor.
 */
using System; 
namespace MSAPINET{
    public class VoiceItem{
        unsafe public VoiceItem(MapsService.VoiceItem* vi)
        {
            voice_item = vi;
            id = voice_item->id;
            // Each String constructor copies the native characters into a new managed string.
            path = new String(voice_item->path.c_str());
            fvalid = voice_item->fvalid;
            size = voice_item->size;            
            version = new VersionInfo(&voice_item->version);
            language_id = new String(voice_item->language_id.c_str());
            voice = new String(voice_item->voice.c_str());
        }
        public uint id;
        public String path;
        public bool fvalid;
        public ulong size;
        public VersionInfo version;
        public String language_id;
        public String voice;

        private unsafe MapsService.VoiceItem* voice_item;
    }
}
