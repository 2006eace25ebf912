/*
 * A timeline record with the same fields as SD_SceneTimeLine.
 */
using System;

namespace WB01.SD
{
    [Serializable]
    public class SD_OtherTimeLine : SD_SceneTimeLine
    {
    }
}
