/*
 * On Eat, disables the collider and spin, then over 0.2 s spins a full turn, rises 2 units and
 * grows to scale 6. It then shrinks to zero in 0.1 s and is destroyed. It needs BoxCollider and
 * RotateSelf on the same object.
 */
using UnityEngine;
using DG.Tweening;

public class DiamondInScene : MonoBehaviour
{
	public void Eat ()
	{
		//关闭碰撞
		GetComponent<BoxCollider>().enabled = false;
		//关闭旋转
		GetComponent<RotateSelf>().enabled = false;
		//中间旋转进入
		transform.DORotate(transform.eulerAngles + new Vector3(0, 360, 0), 0.2f, RotateMode.FastBeyond360);
		transform.DOMove(transform.position+new Vector3(0,2.0f,0), 0.2f);
		transform.DOScale(Vector3.one*6f, 0.2f).OnComplete(()=> {
			transform.DOScale(Vector3.zero, 0.1f).OnComplete(()=>{	Destroy(this.gameObject); });
		}).SetEase(Ease.OutBack);
		
	}
}
