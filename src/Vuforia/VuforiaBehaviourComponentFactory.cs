/*
 * Implements IBehaviourComponentFactory. Each Add method adds the concrete Behaviour subclass for
 * one abstract Vuforia behaviour type to the given GameObject and returns it typed as its abstract
 * base. The configuration method creates a VuforiaConfiguration ScriptableObject instead.
 * ComponentFactoryStarterBehaviour installs an instance of this class as
 * BehaviourComponentFactory.Instance during Awake.
 */
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// A MonoBehaviour-based factory that creates the MonoBehaviour classes
    /// based on the VuforiaAbstract classes
    /// </summary>
    public class VuforiaBehaviourComponentFactory : IBehaviourComponentFactory
    {
        #region PUBLIC_MEMBER_METHODS

        /// <summary>
        /// AddComponent adds a new component on every call, even when one already exists.
        /// MaskOutBehaviour swaps materials later, in its Start.
        /// </summary>
        public MaskOutAbstractBehaviour AddMaskOutBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<MaskOutBehaviour>();
        }

        public VirtualButtonAbstractBehaviour AddVirtualButtonBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<VirtualButtonBehaviour>();
        }

        public TurnOffAbstractBehaviour AddTurnOffBehaviour(GameObject gameObject)
        {
            // Unity runs a newly added component's Awake during AddComponent, so on an active
            // object with Vuforia enabled, the MeshRenderer and MeshFilter are queued for
            // destruction as soon as this returns.
            return gameObject.AddComponent<TurnOffBehaviour>();
        }

        public ImageTargetAbstractBehaviour AddImageTargetBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<ImageTargetBehaviour>();
        }

        public MultiTargetAbstractBehaviour AddMultiTargetBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<MultiTargetBehaviour>();
        }

        public CylinderTargetAbstractBehaviour AddCylinderTargetBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<CylinderTargetBehaviour>();
        }

        public WordAbstractBehaviour AddWordBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<WordBehaviour>();
        }

        public TextRecoAbstractBehaviour AddTextRecoBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<TextRecoBehaviour>();
        }

        public ObjectTargetAbstractBehaviour AddObjectTargetBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<ObjectTargetBehaviour>();
        }

        public VuMarkAbstractBehaviour AddVuMarkBehaviour(GameObject gameObject)
        {
            return gameObject.AddComponent<VuMarkBehaviour>();
        }

        public VuforiaAbstractConfiguration CreateVuforiaConfiguration()
        {
            // The configuration is created in memory as a ScriptableObject and is not attached to
            // any GameObject.
            return ScriptableObject.CreateInstance<VuforiaConfiguration>();
        }

        #endregion
    }
}
