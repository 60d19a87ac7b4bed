/*
 * Moves its transform each frame by speed times direction, per component and scaled by frame time,
 * and moves the main camera by the same amount when linked; e.g. speed (2,2) with direction (-1,0)
 * gives 2 units per second toward negative x.
 */
using UnityEngine;

public class ScrollingScript : MonoBehaviour
{
   public Vector2 speed = new Vector2(2, 2);
   public Vector2 direction = new Vector2(-1, 0);
   public bool isLinkedToCamera = false;

   void Update()
   {
      //移動北景物件
      Vector3 movement = new Vector3(
         speed.x * direction.x,
         speed.y * direction.y,
         0);

      movement *= Time.deltaTime;
      transform.Translate(movement);

      //跟隨攝影機
      if (isLinkedToCamera)
      {
         Camera.main.transform.Translate(movement);
      }
   }
}
