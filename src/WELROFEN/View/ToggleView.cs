/*
 * Wraps a Toggle with a blood type and a sex type set in the inspector, so callers can read which
 * choice the toggle stands for. IsOn reads and writes the toggle, and SetEnable shows exactly one
 * of the on and off images.
 */
using UnityEngine;
using UnityEngine.UI;
using WELROFEN.Data;

namespace WELROFEN.View
{
    [RequireComponent(typeof(Toggle))]
    public class ToggleView : MonoBehaviour
    {
        [SerializeField]
        private Image imageOff;
        [SerializeField]
        private Image imageOn;
        [SerializeField]
        private Toggle toggle;
        [SerializeField]
        private DataDefine.BloodType bloodType;
        [SerializeField]
        private DataDefine.SexType sexType;

        public DataDefine.BloodType BloodType { get { return bloodType; } }
        public DataDefine.SexType SexType { get { return sexType; } }
        public bool IsOn
        {
            get { return toggle.isOn; }
            set { toggle.isOn = value; }
        }

        public void SetEnable(bool enable)
        {
            imageOff.gameObject.SetActive(!enable);
            imageOn.gameObject.SetActive(enable);
        }
    }
}
