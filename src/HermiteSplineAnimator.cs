/*
 * Moves a chain of objects along a HermiteSpline by advancing a distance, splineTime, and placing
 * the objects one behind another from that distance. Each HermiteSplineAnimatorObject has a
 * length, which is both the gap between the two spline samples that set its position and facing
 * and the offset to the next object. FixedUpdateScript runs once the animator is registered with
 * BritetoBehaviourManager from Start and OnEnable, and it can be limited to times when this
 * object's MeshRenderer is visible. At the spline's end the time clamps, wraps on a closed loop or
 * reverses for ping-pong, and LoopedCount counts the reaches.
 */
using UnityEngine;
using System.Collections.Generic;
using Briteto.Util;

namespace Briteto
{
    [System.Serializable]
    public class HermiteSplineAnimatorObject
    {
        /// <summary>
        /// Set in Awake when the target has a collider in its hierarchy; when it is present, the
        /// object is moved through it instead of through its transform.
        /// </summary>
        public Rigidbody myRigidBody;
        public Transform transformToAnimate;       
        /// <summary>
        /// Distance along the spline between the object's front and back samples, and also the
        /// spacing to the next object in the list.
        /// </summary>
        public float length;
    }

    [ExecuteInEditMode]
    public class HermiteSplineAnimator : BritetoBehaviour
    {
        [SerializeField] private HermiteSpline hermiteSpline;

        [SerializeField] private List<HermiteSplineAnimatorObject> animatorObjects = new List<HermiteSplineAnimatorObject>();

        [Tooltip("How fast to move along the spline's curve segment (per second)")]
        [SerializeField] private float splineSpeedPerSecond = 0.1f;

        [SerializeField] private bool pingPong;

        [SerializeField] private bool animateOnlyWhenVisible = true;

        /// <summary>
        /// Distance along the spline of the first object's front, in the same world units as
        /// HermiteSpline.Length, so splineSpeedPerSecond is a distance per second.
        /// </summary>
        [SerializeField] private float splineTime;               

        /// <summary>
        /// Holds +1 or -1; ping-pong flips it to run splineTime back and forth.
        /// </summary>
        private float splineSpeedScale;

        private MeshRenderer meshRenderer;        

        public float SplineSpeed
        {
            get { return splineSpeedPerSecond; }
            set { splineSpeedPerSecond = value; }
        }
        public int LoopedCount
        {
            get;
            set;
        }
        public float SplineTime
        {
            get
            {
                return splineTime;
            }
        }
        /// <summary>
        /// ToArray copies the list, but its entries are the same objects, so editing them changes
        /// the animator while adding or removing entries in the array does not.
        /// </summary>
        public HermiteSplineAnimatorObject[] AnimatorObjects
        {
            get
            {
                return animatorObjects.ToArray();
            }
        }
        public bool AnimateOnlyWhenVisible
        {
            get { return animateOnlyWhenVisible; }
            set { animateOnlyWhenVisible = value; }
        }


        protected override void Awake()
        {
            base.Awake();

            LoopedCount = 0;
            splineSpeedScale = 1.0f;

            // Set up rigidbody values
            foreach (HermiteSplineAnimatorObject item in animatorObjects)
            {
                // There is nothing to animate!
                if (null == item.transformToAnimate)
                {
                    Debug.LogWarning(string.Format("{0} has no target transform to animate assigned!", gameObject.name));
                    continue;
                }

                // Set up a rigid body if there is one
                if (item.transformToAnimate.gameObject.GetComponentInChildren<Collider>())
                {
                    // An existing rigidbody in the hierarchy is reused; otherwise one is added to
                    // the target itself. Either way it is made kinematic and gravity-free so
                    // physics does not move it. Targets without a collider get no rigidbody and
                    // are moved by their transform.
                    Rigidbody rigidBody = item.transformToAnimate.gameObject.GetComponentInChildren<Rigidbody>();
                    if (null == rigidBody)
                        rigidBody = item.transformToAnimate.gameObject.AddComponent<Rigidbody>();
                    rigidBody.isKinematic = true;
                    rigidBody.useGravity = false;
                    rigidBody.interpolation = RigidbodyInterpolation.Interpolate;
                    item.myRigidBody = rigidBody;
                }
            }
        }

        // Use this for initialization
        void Start()
        {            
            Initialise();
            BritetoBehaviourManager.AddFixedUpdate(this);

            // Visibility is tested on this animator's own renderer hierarchy, not on the animated
            // objects.
            meshRenderer = GetComponentInChildren<MeshRenderer>();
        }

        protected override void OnEnable()
        {
            BritetoBehaviourManager.AddFixedUpdate(this);
        }
        protected override void OnDisable()
        {
            BritetoBehaviourManager.RemoveFixedUpdate(this);
        } 

        void Initialise()
        {
            if (!hermiteSpline)
            {
                return;
            }

            hermiteSpline.CalculateLength();

            // Do an initial update of the animated objects for culling and
            // correct positioning, since it will only update object when they
            // are culled
            if (animateOnlyWhenVisible)
            {
                UpdateAnimatorObjects(0.001f);
            }
        }

        public void Reset()
        {
            splineTime = 0.0f;
            LoopedCount = 0;            
            splineSpeedScale = 1.0f;
        }

        /// <summary>
        /// Places each object from the front: object i spans curveTime down to curveTime minus its
        /// length, and the next object starts where it ends. With curveTime 5 and lengths 1 and 2,
        /// the first spans 4 to 5 and the second 2 to 4.
        /// </summary>
        public void UpdateAnimatorObjects(float curveTime)
        {
            HermiteSplineAnimatorObject animatorObject;
            Vector3 p0;
            Vector3 p1;
            float lengthScale;
            float lengthScale2;
            for (int i = 0; i < animatorObjects.Count; ++i)
            {
                animatorObject = animatorObjects[i];
                // Both distances are divided by the spline length, so it must be measured and
                // nonzero. A back distance below zero wraps to the end of a closed loop but stays
                // negative on an open one.
                lengthScale = (curveTime / hermiteSpline.Length);
                lengthScale2 = curveTime - animatorObject.length;
                lengthScale2 /= hermiteSpline.Length;
                p0 = hermiteSpline.GetPoint(lengthScale);
                p1 = hermiteSpline.GetPoint(lengthScale2);

                if (animatorObject.transformToAnimate)
                {
                    // The position is the midpoint of the two samples, and the object faces from
                    // back to front. The rotation is left unchanged when both samples coincide,
                    // because LookRotation needs a nonzero direction.
                    if (null == animatorObject.myRigidBody)
                    {
                        animatorObject.transformToAnimate.position = (p0 + p1) * 0.5f;
                        if (Vector3.Distance(p0, p1) > Mathf.Epsilon)
                        {
                            animatorObject.transformToAnimate.rotation = Quaternion.LookRotation(p0 - p1);
                        }
                    }
                    else
                    {
                        animatorObject.myRigidBody.position = (p0 + p1) * 0.5f;
                        if (Vector3.Distance(p0, p1) > Mathf.Epsilon)
                        {
                            animatorObject.myRigidBody.rotation = Quaternion.LookRotation(p0 - p1);
                        }
                    }
                }

                // This runs even when the target transform is missing, so the objects after it
                // keep their spacing.
                curveTime -= animatorObject.length;
            }
        }
        public override void FixedUpdateScript()
        {
            base.UpdateScript();

            if (null == hermiteSpline)
            {
                return;
            }

            // Only update the animated objects when they are visible (saves CPU)
            if (!animateOnlyWhenVisible || (animateOnlyWhenVisible && (null != meshRenderer) && meshRenderer.isVisible))
            {
                // With the flag on and no MeshRenderer found under this object, nothing moves.
                // Objects are placed at the current time before it advances.
                UpdateAnimatorObjects(splineTime);               

                // At a speed of 0.1 and a fixed step of 0.02 s, splineTime grows by 0.002 per
                // step.
                splineTime += splineSpeedScale * splineSpeedPerSecond * Time.fixedDeltaTime;

                // Counts every step at or past the end; a closed loop wraps below, so it counts
                // once a lap.
                if (splineTime >= hermiteSpline.Length)
                {
                    LoopedCount++;                
                }

                // This will help us efficiently cycle back and forth
                // instead of pop back to the start and repeat the entire spline
                if (pingPong)
                {
                    // Reverse the spline time
                    if (splineTime >= hermiteSpline.Length)
                    {
                        // Any overshoot is dropped at both ends, and the direction flips for the
                        // next step.
                        splineTime = hermiteSpline.Length;
                        splineSpeedScale = -1.0f;
                    }
                    else if (splineTime <= 0.0f)
                    {
                        splineTime = 0.0f;
                        splineSpeedScale = 1.0f;
                    }
                }
                else
                {
                    // Clamp if the spline is not a closed loop
                    if (!hermiteSpline.IsClosedLoop)
                    {
                        // An open spline stops at its end and stays there, while a closed loop
                        // carries the overshoot into its next lap.
                        if (splineTime >= hermiteSpline.Length)
                        {
                            splineTime = hermiteSpline.Length;
                        }
                    }
                    // A closed loop starts its next lap
                    else if (splineTime >= hermiteSpline.Length)
                    {
                        splineTime -= hermiteSpline.Length;
                    }
                }
            }            
        }

        /// <summary>
        /// New entries have length 1 and no target; adding the first one runs Initialise so the
        /// spline is measured.
        /// </summary>
        public void AddObjectToAnimate()
        {
            HermiteSplineAnimatorObject newObject = new HermiteSplineAnimatorObject();
            newObject.length = 1.0f;
            animatorObjects.Add(newObject);
            if (animatorObjects.Count == 1)
            {
                Initialise();
            }
        }        
        public void RemoveObjectToAnimate(HermiteSplineAnimatorObject hermiteSplineAnimatorObject)
        {
            // Removes the entry by reference; an entry that is not in the list is ignored.
            animatorObjects.Remove(hermiteSplineAnimatorObject);
        }
    }
}
