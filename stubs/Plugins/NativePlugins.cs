// Plain stand-in for the native share-sheet plug-in (not the plug-in): the sheet carries a blank
// placeholder screenshot and, on a later frame, reports that it was closed.
using UnityEngine;

namespace VoxelBusters.NativePlugins {
    public enum eShareResult { CLOSED }

    public class SocialShareSheet {
        public Texture2D ImageAttachment { get; private set; }
        public void AttachScreenShot() { ImageAttachment = new Texture2D(1, 1); }
    }

    public static class NPBinding {
        public static readonly UI UI = new UI();
        public static readonly Sharing Sharing = new Sharing();
    }

    public class UI {
        public void SetPopoverPointAtLastTouchPosition() { }
    }

    public class Sharing {
        public delegate void SharingCompletion(eShareResult result);
        public void ShowView(SocialShareSheet sheet, SharingCompletion onCompletion) { Engine.Later(() => onCompletion(eShareResult.CLOSED)); }
    }
}
