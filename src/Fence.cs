/*
 * Shows or hides four connecting arms each time the fence is built, one for each horizontal
 * neighbour, then runs the base build. An arm is visible exactly when the neighbouring cell on its
 * side is solid. The checks use world axes, so the direction argument plays no part in which arms
 * show.
 */
using UnityEngine;

public class Fence : Prefab
{
    public GameObject front;
    public GameObject back;
    public GameObject left;
    public GameObject right;

    public override void OnBuild(Vector3i worldPos, BlockDirection direction)
    {
            // front follows the cell at -z and back follows the cell at +z; left and right follow
            // the cells on their own sides.
            if (Map.Instance.GetBlock(worldPos + Vector3i.back).IsSolid())
            {
                front.SetActive(true);
            }
            else
            {
                front.SetActive(false);
            }

            if (Map.Instance.GetBlock(worldPos + Vector3i.forward).IsSolid())
            {
                back.SetActive(true);
            }
            else
            {
                back.SetActive(false);
            }

            if (Map.Instance.GetBlock(worldPos + Vector3i.left).IsSolid())
            {
                left.SetActive(true);
            }
            else
            {
                left.SetActive(false);
            }

            if (Map.Instance.GetBlock(worldPos + Vector3i.right).IsSolid())
            {
                right.SetActive(true);
            }
            else
            {
                right.SetActive(false);
            }

        base.OnBuild(worldPos, direction);
    }
}
