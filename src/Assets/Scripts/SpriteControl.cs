/*
 * Per-cell view that shows the sprite for a tile value and plays a 0.3-second grow-from-zero scale
 * when a tile appears.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteControl : MonoBehaviour
{
    //控件
    Image image;
   
    void Awake()
    {
       
        image = GetComponent<Image>();//获取图片控件
    }
    

    //更改组件上的精灵
    public void SetSprite(int num)
    {
        
        image.sprite = ResourceLoading.GetSprite(num);
    }

   
    // 生成方块的动画
    public void CreateEffect()
    {
        iTween.ScaleFrom(this.gameObject,Vector3.zero,0.3f);
    }

}
