/*
 * A scene record extended by one integer Type field.
 */
using System;

namespace WB01.SD
{
    [Serializable]
    public class SD_OtherScene : SD_Scene
    {
        public int Type;
    }
}
