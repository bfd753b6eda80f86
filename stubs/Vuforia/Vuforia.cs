// Stand-in for the Vuforia 6 engine types that src/Vuforia derives from and calls: the behaviour
// bases, TrackableBehaviour with its Status and event handlers, the component factory types,
// VuforiaRuntimeUtilities and CameraDevice, plus the four wrapper scripts the factory names but src/
// lacks. Written from the callers for Fenlevel, not the maker's code. There is no camera or tracker:
// the start reports a target found or lost by name (TrackerStandIn.Report), and the target's
// handlers get OnTrackableStateChanged as from the real tracker.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public abstract class VuforiaMonoBehaviour : MonoBehaviour { }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    /// <summary>A tracked target. Its name is trackableName as the scene sets it, else the object's name.</summary>
    public abstract class TrackableBehaviour : VuforiaMonoBehaviour
    {
        public enum Status { NO_POSE, DETECTED, TRACKED, EXTENDED_TRACKED }

        public string trackableName;
        Status status = Status.NO_POSE;
        readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public string TrackableName { get { return string.IsNullOrEmpty(trackableName) ? gameObject.name : trackableName; } }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (!handlers.Contains(handler)) handlers.Add(handler);
        }

        /// <summary>
        /// Stand-in only: the tracker sees the target (TRACKED) or loses it (NO_POSE). As a tracker
        /// reports changes, the handlers are called only when the status changes. A handler that
        /// throws is logged (Debug.LogException) and the others still run, as in Unity.
        /// </summary>
        public void Report(bool found)
        {
            Status previous = status;
            status = found ? Status.TRACKED : Status.NO_POSE;
            if (previous == status) return;
            foreach (var handler in handlers.ToList())
            {
                try { handler.OnTrackableStateChanged(previous, status); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>Stand-in only: the start's `target NAME found|lost`.</summary>
    public static class TrackerStandIn
    {
        /// <summary>Reports every loaded target of that name; false if there is none.</summary>
        public static bool Report(string targetName, bool found)
        {
            var targets = Resources.FindObjectsOfTypeAll<TrackableBehaviour>()
                .Where(t => t && t.TrackableName == targetName).ToList();
            foreach (var target in targets) target.Report(found);
            return targets.Count > 0;
        }
    }

    public abstract class DataSetTrackableBehaviour : TrackableBehaviour { }
    public abstract class SmartTerrainTrackableBehaviour : TrackableBehaviour { }

    public abstract class ImageTargetAbstractBehaviour : DataSetTrackableBehaviour { }
    public abstract class MultiTargetAbstractBehaviour : DataSetTrackableBehaviour { }
    public abstract class CylinderTargetAbstractBehaviour : DataSetTrackableBehaviour { }
    public abstract class ObjectTargetAbstractBehaviour : DataSetTrackableBehaviour { }
    public abstract class VuMarkAbstractBehaviour : DataSetTrackableBehaviour { }
    public abstract class WordAbstractBehaviour : TrackableBehaviour { }
    public abstract class PropAbstractBehaviour : SmartTerrainTrackableBehaviour { }
    public abstract class SurfaceAbstractBehaviour : SmartTerrainTrackableBehaviour { }

    public abstract class MaskOutAbstractBehaviour : VuforiaMonoBehaviour
    {
        public Material maskMaterial;
    }
    public abstract class TurnOffAbstractBehaviour : VuforiaMonoBehaviour { }
    public abstract class TextRecoAbstractBehaviour : VuforiaMonoBehaviour { }
    public abstract class VirtualButtonAbstractBehaviour : VuforiaMonoBehaviour { }
    public abstract class BackgroundPlaneAbstractBehaviour : VuforiaMonoBehaviour { }
    public abstract class CloudRecoAbstractBehaviour : VuforiaMonoBehaviour { }
    public abstract class HideExcessAreaAbstractBehaviour : VuforiaMonoBehaviour { }
    public abstract class ReconstructionAbstractBehaviour : VuforiaMonoBehaviour { }
    public abstract class ReconstructionFromTargetAbstractBehaviour : VuforiaMonoBehaviour { }
    public abstract class UserDefinedTargetBuildingAbstractBehaviour : VuforiaMonoBehaviour { }

    // The wrapper scripts that VuforiaBehaviourComponentFactory names but src/ lacks.
    public class VirtualButtonBehaviour : VirtualButtonAbstractBehaviour { }
    public class WordBehaviour : WordAbstractBehaviour { }
    public class VuMarkBehaviour : VuMarkAbstractBehaviour { }

    public abstract class VuforiaAbstractConfiguration : ScriptableObject { }
    public class VuforiaConfiguration : VuforiaAbstractConfiguration { }

    /// <summary>Exactly the methods src/Vuforia/VuforiaBehaviourComponentFactory.cs implements.</summary>
    public interface IBehaviourComponentFactory
    {
        MaskOutAbstractBehaviour AddMaskOutBehaviour(GameObject gameObject);
        VirtualButtonAbstractBehaviour AddVirtualButtonBehaviour(GameObject gameObject);
        TurnOffAbstractBehaviour AddTurnOffBehaviour(GameObject gameObject);
        ImageTargetAbstractBehaviour AddImageTargetBehaviour(GameObject gameObject);
        MultiTargetAbstractBehaviour AddMultiTargetBehaviour(GameObject gameObject);
        CylinderTargetAbstractBehaviour AddCylinderTargetBehaviour(GameObject gameObject);
        WordAbstractBehaviour AddWordBehaviour(GameObject gameObject);
        TextRecoAbstractBehaviour AddTextRecoBehaviour(GameObject gameObject);
        ObjectTargetAbstractBehaviour AddObjectTargetBehaviour(GameObject gameObject);
        VuMarkAbstractBehaviour AddVuMarkBehaviour(GameObject gameObject);
        VuforiaAbstractConfiguration CreateVuforiaConfiguration();
    }

    public static class BehaviourComponentFactory
    {
        public static IBehaviourComponentFactory Instance { get; set; }
    }

    /// <summary>Marks the method that ComponentFactoryStarterBehaviour calls to install the factory.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class FactorySetter : Attribute { }

    public static class VuforiaRuntimeUtilities
    {
        public static bool IsVuforiaEnabled() { return true; }
    }

    /// <summary>The device camera; only the focus mode is kept.</summary>
    public abstract class CameraDevice
    {
        public enum FocusMode { FOCUS_MODE_NORMAL }

        static readonly CameraDevice instance = new StandInCamera();
        public static CameraDevice Instance { get { return instance; } }

        public abstract bool SetFocusMode(FocusMode mode);

        sealed class StandInCamera : CameraDevice
        {
            FocusMode focusMode = FocusMode.FOCUS_MODE_NORMAL;
            public override bool SetFocusMode(FocusMode mode) { focusMode = mode; return true; }
        }
    }
}
