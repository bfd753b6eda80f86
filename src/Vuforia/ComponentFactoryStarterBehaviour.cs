/*
 * Runs every FactorySetter-marked method declared on this component as soon as it wakes. Here the
 * only such method installs a VuforiaBehaviourComponentFactory as
 * BehaviourComponentFactory.Instance, so later Vuforia code that adds behaviour components goes
 * through that factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Vuforia
{
    /// <summary>
    /// This component sets a ComponentFactory to be used by Vuforia
    /// </summary>
    public class ComponentFactoryStarterBehaviour : MonoBehaviour
    {
        #region MONOBEHAVIOUR_METHODS

        void Awake()
        {
            // Non-public methods are collected first and public ones appended. DeclaredOnly keeps
            // inherited MonoBehaviour members out of the scan.
            var methods = GetType().GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).ToList();
            methods.AddRange(GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly));
            foreach (var method in methods)
            {
                foreach (var attr in method.GetCustomAttributes(true))
                {
                    if (attr is FactorySetter)
                    {
                        // The delegate is bound to this instance, so a marked method must match
                        // Action: no parameters and a void return. Otherwise CreateDelegate throws
                        // instead of returning null.
                        var callback = Delegate.CreateDelegate(typeof(Action), this, method) as Action;
                        if (callback != null)
                            callback();
                    }
                }
            }
        }

        #endregion //MONOBEHAVIOUR_METHODS


        #region PRIVATE_METHODS

        [FactorySetter]
        private void SetBehaviourComponentFactory()
        {
            Debug.Log("Setting BehaviourComponentFactory");
            BehaviourComponentFactory.Instance = new VuforiaBehaviourComponentFactory();
        }

        #endregion //PRIVATE_METHODS
    }
}
