using Dralavel;
using UnityEngine;

namespace Scenes
{
    public static partial class MainScene
    {
        /// <summary>
        /// Where the camera sits from the car, and its tilt. The car is built at the origin, as the
        /// camera's offset is its starting position (DiffSync adds it to the target's).
        /// </summary>
        static readonly Vector3 CameraOffset = new Vector3(0f, 12f, -8f);
        const float CameraPitch = 50f;

        static TargetTrackingCamera cameraTracker;

        /// <summary>
        /// The main camera: it follows the car at CameraOffset without turning with it, and plays the
        /// zooms and shakes CameraAction adds when first asked for. Its target is the player, set in
        /// BuildPlayer.
        /// </summary>
        static partial void BuildCameraRig()
        {
            var go = Kit.Make("Main Camera", null, typeof(Camera), typeof(AudioListener), typeof(CameraAction), typeof(CameraProvider), typeof(TargetTrackingCamera));
            go.tag = "MainCamera";
            go.transform.position = CameraOffset;
            go.transform.rotation = Quaternion.Euler(CameraPitch, 0f, 0f);
            go.GetComponent<Camera>().fieldOfView = 45f;

            cameraTracker = go.GetComponent<TargetTrackingCamera>()
                .Set("playTracking", true)
                .Set("trackType", TargetTracker.TrackType.DiffSync)
                .Set("trackMethod", TargetTracker.TrackMethod.Lerp)
                .Set("isSyncDirection", false)
                .Set("speed", 8)
                .Set("canUseApproach", true);
        }

        /// <summary>
        /// The player at the origin (the mover puts it on the first floor once the stage is laid):
        /// the provider and its parts on the root, which carries the kinematic body; then the model
        /// (the car's collider, where the skin is built), the near-miss area, the front light, the
        /// tail light, the brake and power traces, the smokes and the effects. The model comes first,
        /// since PlayerCollider takes the first collider under the root.
        /// </summary>
        static partial void BuildPlayer()
        {
            var go = Kit.Make("Player", null, typeof(Rigidbody), typeof(PlayerProvider), typeof(PlayerCollider));
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Player");
            var body = go.GetComponent<Rigidbody>();
            body.isKinematic = true;
            body.useGravity = false;
            var root = go.transform;
            var provider = go.GetComponent<PlayerProvider>();

            var model = Kit.Make("Model", root, typeof(BoxCollider));
            model.tag = "Player";
            var box = model.GetComponent<BoxCollider>();
            box.center = new Vector3(0f, 0.6f, 0f);
            box.size = new Vector3(1.4f, 1f, 2.6f);
            go.GetComponent<PlayerModel>().Set("modelTrans", model.transform);

            var nearMiss = Kit.Make("NearMissArea", root, typeof(BoxCollider), typeof(NearMissArea));
            nearMiss.tag = "NearMissArea";
            var area = nearMiss.GetComponent<BoxCollider>();
            area.isTrigger = true;
            area.center = new Vector3(0f, 0.6f, 0.5f);
            area.size = new Vector3(5f, 1.2f, 4f);
            nearMiss.GetComponent<NearMissArea>().Set("playerProvider", provider);

            var frontLight = Kit.Make<Light>("FrontLight", root);
            frontLight.transform.localPosition = new Vector3(0f, 0.5f, 1.3f);
            frontLight.transform.localRotation = Quaternion.Euler(10f, 0f, 0f);
            frontLight.type = LightType.Spot;
            frontLight.spotAngle = 40f;
            frontLight.intensity = 10f;

            var tailLight = Kit.Make<TailLight>("TailLight", root);
            foreach (var x in new[] { -0.3f, 0.3f })
            {
                var lamp = Kit.Make<SpriteRenderer>(x < 0f ? "LampL" : "LampR", tailLight.transform);
                lamp.transform.localPosition = new Vector3(x, 0f, 0f);
                lamp.color = Color.red;
            }

            go.GetComponent<PlayerTail>()
                .Set("normalSmoke", PlayerParticles<BaseEffect>("NormalSmoke", root, new Vector3(0f, 0.3f, -1.3f), true))
                .Set("powerUpSmoke", PlayerParticles<BaseEffect>("PowerUpSmoke", root, new Vector3(0f, 0.3f, -1.3f), true))
                .Set("brakeTrace", PlayerTrace("BrakeTrace", root))
                .Set("powerTrace", PlayerTrace("PowerTrace", root));

            var barrier = Kit.Make("BarrierEffect", root, typeof(SphereCollider));
            var barrierArea = barrier.GetComponent<SphereCollider>();
            barrierArea.isTrigger = true;
            barrierArea.radius = 3f;
            barrier.AddComponent<BarrierEffect>();
            PlayerParticles<BarrierEffect>(barrier, true);

            go.GetComponent<PlayerEffect>()
                .Set("explodeEffect", PlayerParticles<BaseEffect>("ExplodeEffect", root, Vector3.up, false))
                .Set("barrierEffect", barrier.GetComponent<BarrierEffect>())
                .Set("crashEffect", PlayerParticles<CrashEffect>("CrashEffect", root, Vector3.up * 0.5f, false))
                .Set("speedyEffect", PlayerParticles<BaseEffect>("SpeedyEffect", root, new Vector3(0f, 1f, 2f), true))
                .Set("impactSound", Project.PlayerImpactClip)
                .Set("brakeSound", Project.PlayerBrakeClip)
                .Set("crashSound", Project.PlayerCrashClip)
                .Set("goalSound", Project.PlayerGoalClip)
                .Set("frontlight", frontLight);

            cameraTracker.Set("target", root);
        }

        /// <summary>
        /// Two tyre trails behind the car; the model moves them apart by the skin's tyre distance.
        /// </summary>
        static PlayerTrace PlayerTrace(string name, Transform root)
        {
            var trace = Kit.Make<PlayerTrace>(name, root);
            trace.Set("rightTrace", TireTrace("RightTrace", trace.transform, 0.4f))
                .Set("leftTrace", TireTrace("LeftTrace", trace.transform, -0.4f));
            return trace;
        }

        static TireTrace TireTrace(string name, Transform parent, float x)
        {
            var tire = Kit.Make(name, parent, typeof(TrailRenderer), typeof(TireTrace));
            tire.transform.localPosition = new Vector3(x, 0.02f, -1f);
            var trail = tire.GetComponent<TrailRenderer>();
            trail.sharedMaterial = Project.PlayerTraceMaterial;
            trail.time = 2f;
            trail.enabled = false;
            return tire.GetComponent<TireTrace>();
        }

        static T PlayerParticles<T>(string name, Transform parent, Vector3 position, bool loop) where T : BaseEffect
        {
            var go = Kit.Make(name, parent, typeof(T));
            go.transform.localPosition = position;
            return PlayerParticles<T>(go, loop);
        }

        static T PlayerParticles<T>(GameObject go, bool loop) where T : BaseEffect
        {
            var main = go.GetComponent<ParticleSystem>().main;
            main.loop = loop;
            main.duration = loop ? 1f : 0.8f;
            main.startLifetime = loop ? 0.5f : 0.8f;
            main.playOnAwake = false;
            return go.GetComponent<T>();
        }
    }
}
