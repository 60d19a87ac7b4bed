/*
 * Component on a pooled model object that records its source URL, its pool type and its owning
 * pool, and shows or hides itself. Release and Destroy hand the item back to the pool, which must
 * be set through modelPool first. freeInPool is a flag the pool side can read and write.
 */
using UnityEngine;

public class GameModelItem : MonoBehaviour
{
   public GameModelItem()
   {
   }

   protected string m_modelUrl;

   public string modelUrl
   {
      set { m_modelUrl = value; }
      get { return m_modelUrl; }
   }

   protected int m_itemPoolType;

   public int itemPoolType
   {
      set { m_itemPoolType = value; }
      get { return m_itemPoolType; }
   }

   protected GameModelPool m_modelPool;

   public GameModelPool modelPool
   {
      set { m_modelPool = value; }
   }

   public void HideItem()
   {
      gameObject.SetActive(false);
   }

   public void ShowItem()
   {
      gameObject.SetActive(true);
   }

   public bool IsShow()
   {
      return gameObject.activeSelf;
   }

   protected bool m_freeInPool = false;

   public bool freeInPool
   {
      get { return m_freeInPool; }
      set { m_freeInPool = value; }
   }

   public void Release()
   {
      // Requires modelPool to have been assigned; the pool's FreeModel decides what happens to
      // this item.
      m_modelPool.FreeModel(this);
   }

   public void Destroy()
   {
      m_modelPool.DestroyModel(this);
   }
}
