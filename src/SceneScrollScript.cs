/*
 * Drags a set of transforms along one axis in response to NGUI drag and press events, adds
 * momentum after release and clamps to bounds derived from the content size and a 750x1334 visible
 * area. The position property is the shared state: setting it moves each dragged transform by its
 * own speed factor and reports the edge state through onMoving and onMoved. While a drag is on,
 * Update reads the tracked finger each frame, passes offsets to Drag and records them in a sample
 * queue; on drag end the samples become momentum, which Update then decays. ScrollPoistion
 * animates with NxSceneSpringPosition, SetPosition jumps, and ResetSize recomputes the bounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SceneScrollScript : MonoBehaviour
{
   /// <summary>
   /// State codes passed to onMoved; Top and Bottom share values with Left and Right, and vertical
   /// mode reports PosLeft and PosRight.
   /// </summary>
   public const int PosLeft = -1;
   public const int PosMidle = 0;
   public const int PosRight = 1;

   public const int PosTop = -1;
   public const int PosButtom = 1;

   public delegate void OnMoved(int intPosState);
   public OnMoved onMoved;
   public Action onMoving;

   /// <summary>
   /// Content size in the same units as the 750x1334 visible area; OnResetSize derives the scroll
   /// bounds from it.
   /// </summary>
   public int intW;
   public int intH;

   public enum Pivot
   {
      Top,
      Left,
      Center,
      Right,
      Bottom,
   }

   public enum Movement
   {
      Horizontal,
      Vertical,
   }

   public Pivot pivot = Pivot.Center;
   //拖动的物体集合
   public Transform[] dragTrans = new Transform[0];
   //移动的速度
   public float[] dragObjSpeeds = new float[0];
   //物体拖动起来后的动力
   public float momentumAmount = 4f;
   //物体停下来的动力
   public float reduceStrength = 2.0f;
   public Movement moveMent;

   /// <summary>
   /// Overwritten in Awake with about one second of frames; e.g. a 1/60 s frame gives 60 samples.
   /// </summary>
   private int m_intSampleCount = 10;
   private Queue<Vector3> m_smaples = new Queue<Vector3>();
   private bool mDragStarted;
   /// <summary>
   /// -1 means no finger is tracked; 0 is used when there are no touches, so the mouse path
   /// matches.
   /// </summary>
   private int m_fingerId = -1;

   UIRoot mRoot;

   /// <summary>
   /// When true, the first Drag call of a gesture only resets the anchor and momentum without
   /// moving, so that first offset is dropped.
   /// </summary>
   public bool smoothDragStart = true;
   
   #region 移动变量

   [LuaInterface.NoToLuaAttribute]
   public Vector3 position
   {
      get
      {
         return m_position;
      }
      set
      {
         // Only a real change moves the transforms and fires the callbacks; transform i goes to
         // value times dragObjSpeeds[i], so dragObjSpeeds must be at least as long as dragTrans.
         if (m_position != value)
         {
            m_position = value;
            for (int i = 0; i < dragTrans.Length; ++i)
            {
               dragTrans[i].localPosition = value * dragObjSpeeds[i];
            }
            OnPositionChange();
         }
      }
   }

   Vector3 m_position = Vector2.zero;

   /// <summary>
   /// Keeps only the active axis, clamps to the bounds, then springs there at strength 5 without
   /// regard to time scale; OnSpringEnd then forces an onMoved report.
   /// </summary>
   public void ScrollPoistion(Vector3 pos)
   {
      if (moveMent == Movement.Horizontal)
      {
         pos.y = position.y;
         pos.z = 0;
      }
      else
      {
         pos.x = position.x;
         pos.z = 0;
      }
      bool isChange = false;
      pos = FilterPos(pos, ref isChange);

      m_springPos = NxSceneSpringPosition.Begin(this, pos, 5f);
      m_springPos.ignoreTimeScale = true;
      m_springPos.onFinished = OnSpringEnd;
   }

   public void SetPosition(Vector3 pos)
   {
      if (moveMent == Movement.Horizontal)
      {
         pos.y = position.y;
         pos.z = 0;
      }
      else
      {
         pos.x = position.x;
         pos.z = 0;
      }
      // Stops any running spring so it doesn't pull the position back toward its old target.
      if (null != m_springPos)
      {
         m_springPos.enabled = false;
      }
      bool isChange = false;
      // Makes the next position change report onMoved even if the edge state is unchanged.
      m_forcedMoved = true;
      position = FilterPos(pos, ref isChange);
   }

   public void ResetSize(int intW, int intH)
   {
      this.intW = intW;
      this.intH = intH;
      OnResetSize();
   }

   bool m_forcedMoved = false;
   /// <summary>
   /// Applies a drag offset to position, clamped to the bounds; any spring is stopped first so user
   /// input wins.
   /// </summary>
   public void Drag(Vector3 delta)
   {
      if (null != m_springPos)
      {
         m_springPos.enabled = false;
      }
      if (smoothDragStart && !mDragStarted)
      {
         mDragStarted = true;
         mMomentum = Vector3.zero;
         m_lastMousePos = GetFingerPosition();
         return;
      }
      bool isChange = false;
      position = FilterPos(delta + position, ref isChange);
   }
   #endregion

   #region Monobehavior

   void Awake()
   {
      // Sets the sample window to about one second, based on the frame time at Awake; e.g. 0.02 s
      // gives 50.
      m_intSampleCount = (int)(1.0f / RealTime.deltaTime);
      OnResetSize();
      mRoot = NGUITools.FindInParents<UIRoot>(gameObject);

      // m_scale masks drag offsets to the scroll axis: (1,0) for horizontal, (0,1) for vertical.
      if (moveMent == Movement.Horizontal)
      {
         m_scale = new Vector2(1, 0);
      }
      else
      {
         m_scale = new Vector2(0, 1);
      }
   }

   void Update()
   {
      float delta = RealTime.deltaTime;

      if (m_isDraging)
      {
         Vector2 dragPos = GetFingerPosition();
         Vector2 offset = dragPos - m_lastMousePos;
         // Moves under 0.01 pixels count as no motion, but a zero sample is still recorded, so a
         // pause before release lowers the momentum.
         if (0.01f < offset.magnitude)
         {
            m_lastMousePos = dragPos;
            // Converts screen pixels to UI units before masking to the axis.
            if (mRoot != null) offset *= mRoot.pixelSizeAdjustment;
            offset = Vector2.Scale(offset, m_scale);
            Drag(offset);
         }
         else
         {
            offset = Vector3.zero;
         }
         SmapleDelta(offset);
      }
      else
      {
         // Momentum phase: SpringDampen returns this frame's step and shrinks mMomentum; once it
         // falls to 0.1 or below, this final move forces an onMoved report.
         if (mMomentum.magnitude > 0.1f)
         {
            bool isChange = false;
            Vector3 pos = NGUIMath.SpringDampen(ref mMomentum, reduceStrength, delta) + position;
            if (mMomentum.magnitude <= 0.1f)
            {
               m_forcedMoved = true;
            }
            pos = FilterPos(pos, ref isChange);
            position = pos;
            // Hitting a bound stops any spring.
            if (isChange && null != m_springPos)
            {
               m_springPos.enabled = false;
            }
         }
      }
   }
#endregion

#region GUI监听

   /// <summary>
   /// Subscribes to NGUI's global camera events while enabled; OnDisable unsubscribes and resets
   /// the drag state, momentum and samples.
   /// </summary>
   void OnEnable()
   {
      UICamera.onDragStart += OnDragStart;
      UICamera.onDragEnd += OnDragEnd;
      UICamera.onPress += CameraPress;
   }

   void OnDisable()
   {
      UICamera.onDragStart -= OnDragStart;
      UICamera.onDragEnd -= OnDragEnd;
      UICamera.onPress -= CameraPress;

      m_pressOther = false;
      m_isDraging = false;
      mMomentum = Vector3.zero;
      ClearSmaple();
   }
   bool m_pressOther;
   private void OnDragStart(GameObject obj)
   {
      // A press on some other UI object blocks scrolling until release; content that fits the
      // visible area never scrolls.
      if (m_pressOther || !m_isCanDrag) return;

      // Starts a new drag when at most one finger is down or no drag is in progress, so a second
      // finger during a drag doesn't take over; the last touch's finger id is tracked.
      if ((1 >= Input.touches.Length) || (true != m_isDraging))
      {
         ClearSmaple();
         mDragStarted = false;
         m_isDraging = true;
         if (0 < Input.touches.Length)
         {
            m_fingerId = Input.touches[Input.touches.Length - 1].fingerId;
         }
         else
         {
            m_fingerId = 0;
         }
         m_lastMousePos = GetFingerPosition();
         mMomentum = Vector3.zero;
      }
   }

   private void OnDragEnd(GameObject obj)
   {
      // The finger reported as ended (the last such one if there are several) must match the
      // tracked one; with no touches fingerId stays 0, which matches the mouse case.
      int fingerId = 0;
      if (0 < Input.touches.Length)
      {
         for (int i = 0, imax = Input.touches.Length; i < imax; i++)
         {
            if (Input.touches[i].phase == TouchPhase.Ended)
            {
               fingerId = Input.touches[i].fingerId;
            }
         }
      }

      if (m_isDraging && m_fingerId == fingerId)
      {
         m_isDraging = false;
         m_fingerId = -1;
         // Release turns the recorded samples into momentum.
         mMomentum = GetDelta();
      }
   }
   /// <summary>
   /// A press on anything other than the UI root, a camera object, or a descendant of this object
   /// blocks scrolling and cancels a drag, and a release clears the block. Every press also kills
   /// momentum.
   /// </summary>
   private void CameraPress(GameObject obj, bool isPress)
   {
      if (isPress)
      {
         mMomentum = Vector3.zero;
         if (LayerManager.Instance.UIRoot2D == obj || (null != obj.GetComponent<Camera>()))
         {
            m_pressOther = false;
         }
         else
         {
            m_pressOther = true;
            Transform parent = obj.transform.parent;
            while (null != parent)
            {
               if (parent == transform)
               {
                  m_pressOther = false;
               }
               parent = parent.parent;
            }
         }
      }
      else
      {
         m_pressOther = false;
      }
      if (m_pressOther && isPress)
      {
         m_isDraging = false;
         mDragStarted = false;
         m_fingerId = -1;
         ClearSmaple();
      }
   }
   
   
   #endregion

   /// <summary>
   /// Clamps the active axis into the bounds and sets isChange only when it clamps. Horizontal runs
   /// from start (smaller x) to end; vertical runs from start (larger y) down to end.
   /// </summary>
   private Vector3 FilterPos(Vector3 pos, ref bool isChange)
   {
      switch (moveMent)
      {
         case Movement.Horizontal:
            {
               if (pos.x < m_vecStartPos.x)
               {
                  pos.x = m_vecStartPos.x;
                  isChange = true;
               }
               else if (pos.x > m_vecEndPos.x)
               {
                  pos.x = m_vecEndPos.x;
                  isChange = true;
               }
            }
            break;
         case Movement.Vertical:
            if (pos.y > m_vecStartPos.y)
            {
               pos.y = m_vecStartPos.y;
               isChange = true;
            }
            else if (pos.y < m_vecEndPos.y)
            {
               pos.y = m_vecEndPos.y;
               isChange = true;
            }
            break;
      }

      return pos;
    }

   private void OnSpringEnd()
   {
      m_forcedMoved = true;
      OnPositionChange();
   }

   private int m_intLastPosState;
   /// <summary>
   /// The edge state counts as reached within 0.1 units of a bound, and start wins when both are
   /// that close. onMoving fires on every change, onMoved only when the state changes or is forced.
   /// </summary>
   private void OnPositionChange()
   {
      Vector3 pos = position;
      int intState = PosMidle;
      switch (moveMent)
      {
         case Movement.Horizontal:
            {
               if (0.1f > Mathf.Abs(m_vecStartPos.x - pos.x))
               {
                  intState = PosLeft;
               }
               else if (0.1f > Mathf.Abs(m_vecEndPos.x - pos.x))
               {
                  intState = PosRight;
               }
            }
            break;
         case Movement.Vertical:
            {
               if (0.1f > Mathf.Abs(m_vecStartPos.y - pos.y))
               {
                  intState = PosLeft;
               }
               else if (0.1f > Mathf.Abs(m_vecEndPos.y - pos.y))
               {
                  intState = PosRight;
               }
            }
            break;
      }
      if (onMoving != null)
      {
         onMoving();
      }
      if (m_intLastPosState != intState || m_forcedMoved)
      {
         m_forcedMoved = false;
         m_intLastPosState = intState;
         if (null != onMoved)
         {
            onMoved(intState);
         }
      }
   }

   /// <summary>
   /// e.g. horizontal, intW 1000, Center pivot: start -125, end 125, and dragging is allowed
   /// because 1000 &gt; 750; with intW 500 the bounds flip to 125 and -125 and dragging is off.
   /// </summary>
   private void OnResetSize()
   {
      float mVisibleWidth = 750;
      float mVisibleHeight = 1334;

      float pivotVaule = 0.5f;
      switch (pivot)
      {
         // Left and Top put position zero at the start bound, Right and Bottom at the end bound.
         case Pivot.Top:
         case Pivot.Left:
            pivotVaule = 0f;
            break;
         case Pivot.Right:
         case Pivot.Bottom:
            pivotVaule = 1f;
            break;
         case Pivot.Center:
            pivotVaule = 0.5f;
            break;
      }

      switch (moveMent)
      {
         case Movement.Horizontal:
            m_vecStartPos = new Vector2( - (intW - mVisibleWidth) * pivotVaule, 0);
            m_vecEndPos = new Vector2((intW - mVisibleWidth) * (1 - pivotVaule), 0);
            m_isCanDrag = intW > mVisibleWidth;
            break;
         case Movement.Vertical:
            m_vecStartPos = new Vector2(0, (intH - mVisibleHeight) * pivotVaule);
            m_vecEndPos = new Vector2(0, - (intH - mVisibleHeight) * (1 - pivotVaule));
            m_isCanDrag = intH > mVisibleHeight;
            break;
      }
      // Resets to zero when position is farther from the end bound than the full range; e.g. range
      // -125..125 with position -300 gives 425 > 250.
      if ((m_vecEndPos - m_vecStartPos).magnitude < ((Vector3)m_vecEndPos - position).magnitude)
      {
         position = Vector3.zero;
      }
   }

   private Vector2 m_vecStartPos;
   private Vector2 m_vecEndPos;

   /// <summary>
   /// Returns the tracked finger's position, or zero if that finger isn't down; with no touches it
   /// uses the mouse.
   /// </summary>
   private Vector2 GetFingerPosition()
   {
      Vector3 pos = Vector3.zero;
      if (0 < Input.touches.Length)
      {
         for (int i = 0; i < Input.touches.Length; ++i)
         {
            if (m_fingerId == Input.touches[i].fingerId)
            {
               pos = Input.touches[i].position;
            }
         }
      }
      else
      {
         pos = Input.mousePosition;
      }

      return pos;
   }

   private Vector2 m_scale = Vector2.zero;
   private float m_deltaTick;

   NxSceneSpringPosition m_springPos;

   private bool m_isDraging;
   private bool m_isCanDrag;

   private Vector3 mMomentum;
   private Vector2 m_lastMousePos;

   private int m_intSampleIndex = 0;
   private void ClearSmaple()
   {
      m_intSampleIndex = 0;
      m_smaples.Clear();
   }
   /// <summary>
   /// Keeps a sliding window of the last m_intSampleCount offsets: fills up to the count, then
   /// drops the oldest for each new sample.
   /// </summary>
   private void SmapleDelta(Vector3 offset)
   {
      if (m_intSampleIndex < m_intSampleCount)
      {
         m_smaples.Enqueue(offset);
         m_intSampleIndex++;
      }
      else
      {
         if (0 < m_smaples.Count)
         {
            m_smaples.Dequeue();
         }
         m_smaples.Enqueue(offset);
      }
   }

   /// <summary>
   /// Turns the samples into a velocity: the summed offset divided by the sample count times the
   /// current frame time, scaled by 0.01 * momentumAmount; e.g. 10 samples of 5 units at 1/60 s
   /// give 50/(10/60) = 300, times 0.04 = 12.
   /// </summary>
   private Vector3 GetDelta()
   {
      Vector3 delta = Vector3.zero;
      float fltDeltaTime = m_smaples.Count * RealTime.deltaTime;
      while (0 < m_smaples.Count)
      {
         delta+= m_smaples.Dequeue();
      }
      return 0.01f * momentumAmount * delta / fltDeltaTime;
   }
}
