/*
 * Caches three scene objects, found by tag or by name on first read, so later reads skip the
 * search until a cached reference reads as null.
 */
using UnityEngine;

public class GameObjects: MonoBehaviour {
    private static GameObject __MAIN_CAMERA = null;

    private static GameObject __BACKGROUND_SCENE;
    private static GameObject __GIRL;

    public static GameObject MAIN_CAMERA {
        get {
            // Unity's null check is also true for a destroyed object, so a destroyed camera
            // triggers a fresh lookup.
            if (__MAIN_CAMERA == null) {
                __MAIN_CAMERA = GameObject.FindGameObjectWithTag ("MainCamera");
            }
            return __MAIN_CAMERA;
        }
    }

    public static GameObject BACKGROUND_SCENE {
        get {
            if (__BACKGROUND_SCENE == null) {
                __BACKGROUND_SCENE = GameObject.Find ("demo_scene_model");
            }
            return __BACKGROUND_SCENE;
        }
    }

    public static GameObject GIRL {
        get {
            if (__GIRL == null) {
                __GIRL = GameObject.Find ("GirlLayer").gameObject;
            }
            return __GIRL;
        }
    }
}
