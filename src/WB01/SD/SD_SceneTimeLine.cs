/*
 * A serializable timeline entry, of which SD_Scene.timeLine holds a list; it has fields only, with
 * no behaviour.
 */
using GDataTools;
using System;

namespace WB01.SD
{
    [Serializable]
    public class SD_SceneTimeLine : IJsonEnable
    {
        public int sceneId;
        public float timeAt;
        public int uid;
        public int num;
        public int team;
        public int offX;
        public float towerFireHpRate;
        public float hpRate;
        public float atkRate;
        public string popText;
        public int popFaceId;
    }
}
