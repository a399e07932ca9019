using UnityEngine;

namespace MideRel.Extensions {
  public static class TransformExtensions {
    public static void SetPositionY(this Transform transform, float y) {
      Vector3 position = transform.position;
      transform.position = new Vector3(position.x, y, position.z);
    }
  }
}
