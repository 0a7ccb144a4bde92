// AnimationScene (the heart game) as its scene file would hold it: AnimationController with its two
// time bars, the spawn areas, the heart container, the skip buttons, the tutorial, and the heart and
// fusion-effect prefabs (kept under an inactive holder, as assets would be).
using UnityEngine;
using UnityEngine.UI;
using WELROFEN.Controller;
using WELROFEN.Model;
using WELROFEN.View;

namespace Player.Scenes
{
    public static class AnimationSceneBuilder
    {
        public static void Build()
        {
            CanvasScaler canvas = Kit.Obj<CanvasScaler>("AnimationCanvas");
            Transform root = canvas.transform;
            AnimationController c = root.gameObject.AddComponent<AnimationController>();
            Kit.Set(c, "canvasScalers", new[] { canvas });

            Kit.Set(c, "pinkGaugeTimerView", Gauge("PinkGauge", root));
            Kit.Set(c, "blueGaugeTimerView", Gauge("BlueGauge", root));

            // Hearts spawn inside these; a heart's collider (240 high) lets a top heart dragged down to
            // y=0 reach a bottom one (spawned 130..230 below the middle) without touching at spawn.
            Kit.Set(c, "colliders", new[] { Area("UpperArea", root, 180), Area("LowerArea", root, -180) });
            Kit.Set(c, "dragHeartContainer", Kit.Obj("DragHeartContainer", root).transform);

            Button skipL = Kit.Button("SkipL", root, c.Skip);
            skipL.GetComponent<RectTransform>().anchoredPosition = new Vector2(-300, -580);
            Button skipR = Kit.Button("SkipR", root, c.Skip);
            skipR.GetComponent<RectTransform>().anchoredPosition = new Vector2(300, -580);
            Kit.Set(c, "skipL", skipL.GetComponent<RectTransform>());
            Kit.Set(c, "skipR", skipR.GetComponent<RectTransform>());
            Kit.Set(c, "skipLButton", skipL);
            Kit.Set(c, "skipRButton", skipR);

            GameObject tutorial = Kit.Image("Tutorial", root, "HowToDragHearts").gameObject;
            tutorial.SetActive(false);
            Kit.Set(c, "tutorialObject", tutorial);

            Kit.Set(c, "dragHeartSprite", new[] { Kit.Sprite("PinkHeart"), Kit.Sprite("BlueHeart"), Kit.Sprite("YellowHeart") });
            Kit.Set(c, "heartFusionSprite", new[]
            {
                Kit.Sprite("BlueFusion"), Kit.Sprite("PinkFusion"), Kit.Sprite("YellowFusion"),
                Kit.Sprite("GreenFusion"), Kit.Sprite("OrangeFusion"), Kit.Sprite("PurpleFusion"),
            });

            Transform prefabs = Kit.Obj("Prefabs", root, false).transform;
            GameObject heart = Kit.Obj("DragHeart", prefabs);
            Image heartImage = Kit.Image("Heart", heart.transform, "PinkHeart");
            heartImage.gameObject.AddComponent<DragHeart>();
            heartImage.gameObject.AddComponent<UIElementDragger>();
            heartImage.gameObject.AddComponent<Collider2D>().size = new Vector2(240, 240);
            Kit.Set(c, "dragHeartPrefab", heart);
            GameObject fusion = Kit.Obj("HeartFusionEffect", prefabs);
            Kit.Image("FusionHeart", fusion.transform, "FusionHeart");
            Kit.Set(c, "heartFusionEffect", fusion);
        }

        private static TimeBarView Gauge(string name, Transform parent)
        {
            TimeBarView bar = Kit.Obj<TimeBarView>(name, parent);
            bar.TimeBarImage = Kit.Image(name.Replace("Gauge", "TimeBar"), bar.transform, name.Replace("Gauge", "TimeBar"));
            return bar;
        }

        private static Collider2D Area(string name, Transform parent, float y)
        {
            Collider2D area = Kit.Obj<Collider2D>(name, parent);
            area.transform.localPosition = new Vector3(0, y, 0);
            area.size = new Vector2(600, 100);
            return area;
        }
    }
}
