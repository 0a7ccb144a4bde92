// CommonScene as its scene file would hold it: the backgrounds and transition of CommonController,
// the input mask, sound, saved results, the event system, the touch effects and the camera.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WELROFEN.Controller;
using WELROFEN.Data;
using WELROFEN.Util;
using WELROFEN.View;

namespace Player.Scenes
{
    public static class CommonSceneBuilder
    {
        /// <summary>
        /// Each name yields two background fields, a plain one and one with the iPhoneX prefix.
        /// </summary>
        private static readonly string[] Backgrounds = { "Title", "Input", "InputAlternative", "Animation", "Result", "List", "Mariage" };

        public static void Build()
        {
            Camera camera = Kit.Obj<Camera>("Main Camera");

            CanvasScaler canvas = Kit.Obj<CanvasScaler>("CommonCanvas");
            CommonController common = canvas.gameObject.AddComponent<CommonController>();
            Kit.Set(common, "canvasScalers", new[] { canvas });
            foreach (string prefix in new[] { "", "iPhoneX" })
            {
                foreach (string b in Backgrounds)
                {
                    // "Title" gives field "titleBackground" and object "TitleBackground". With the
                    // prefix it gives field "iPhoneXTitleBackground" and an object and sprite of
                    // that same name.
                    string field = prefix == "" ? char.ToLowerInvariant(b[0]) + b.Substring(1) + "Background" : prefix + b + "Background";
                    Kit.Set(common, field, Kit.Image(prefix + b + "Background", canvas.transform, prefix + b + "Background").gameObject);
                }
            }
            Kit.Set(common, "transitionAnimator", Kit.Image("Transition", canvas.transform, "TransitionCurtain").gameObject.AddComponent<Animator>());
            Kit.Set(common, "popupPanel", Kit.Image("PopupPanel", canvas.transform, "PopupShade").gameObject);
            // The popup starts hidden. It is read back through Get because Set only stored it.
            Kit.Get<GameObject>(common, "popupPanel").SetActive(false);

            UIMaskManager mask = Kit.Obj<UIMaskManager>("UIMaskCanvas");
            // The mask object starts inactive, so Commands cannot find it until the scripts
            // activate it.
            Kit.Set(mask, "uiMask", Kit.Obj("UIMask", mask.transform, false));

            SoundController sound = Kit.Obj<SoundController>("SoundController");
            List<AudioClip> bgm = new List<AudioClip>();
            foreach (BGMEnum e in Enum.GetValues(typeof(BGMEnum)))
            {
                // One clip per BGMEnum value, in the enum's declared order.
                bgm.Add(new AudioClip(e.ToString(), 120f)); // a blank two-minute tune
            }
            List<AudioClip> se = new List<AudioClip>();
            foreach (SEEnum e in Enum.GetValues(typeof(SEEnum)))
            {
                // NoSound gets no clip, so the SE list has one entry fewer than the enum has
                // values.
                if (e != SEEnum.NoSound)
                {
                    se.Add(Kit.Clip(e.ToString()));
                }
            }
            Kit.Set(sound, "bgmList", bgm);
            Kit.Set(sound, "seList", se);

            Kit.Obj<ResultDataManager>("ResultDataManager");
            Kit.Obj<EventSystem>("EventSystem");

            TouchPointer touch = Kit.Obj<TouchPointer>("TouchPointer");
            // The effect templates sit under an inactive holder, so they are never drawn or
            // matched by command names while remaining usable as prefabs.
            Transform prefabs = Kit.Obj("Prefabs", touch.transform, false).transform;
            touch.TouchEffectPrefab = Kit.Image("TouchEffect", prefabs, "TouchEffect").gameObject;
            touch.DragEffectPrefab = Kit.Image("DragEffect", prefabs, "DragEffect").gameObject;
            touch.cameraToSet = camera;
        }
    }
}
