/*
 * Groups the trail, trail particle, contact, contact shock and camera shake settings used for one
 * dice effect power type.
 */
using System;
using BoardKings.GameCamera;

namespace BoardKings.MultiplierEffects
{
    [Serializable]
    public class DiceFxParametersPerPower
    {
        public string Name;
        public DiceFxPowerType PowType;
        public TrailFxData Trail;
        public ParticalsTrailFxData TrailParticals;
        public ContactFxData Contact;
        public ContactShockFxData ContactShock;
        public CameraShakeData ShakeData;
    }
}
