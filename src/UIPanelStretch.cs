/*
 * Sizes a grid-laid-out purchase list at start-up. It derives a strip height from its own local Y
 * and divides it among the items of the first IAP group. That size sets the first child and the
 * grid cells, and the inspector caps then limit the cells. Finally it resizes each item's Icon and
 * restyles one nested Image with the red sprite. It runs as a coroutine so it can wait a frame for
 * children and another after enabling the grid.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

// 调整GameObject的 RectTtransform 的size 撑满整个屏幕
public class UIPanelStretch : MonoBehaviour {
   //限制最大尺寸！
   public int maxCellSizeX;
   /// <summary>
   /// A cap applies on an axis only when its value is above zero.
   /// </summary>
   public int maxCellSizeY;
	public Sprite redSprite;
	private float buyStrip_height = 130; //购买条的高度
	private float busStrip_duoyu = 20;   //多余的宽度
	// Use this for initialization
	IEnumerator Start () {
		RectTransform rectTrans = this.GetComponent<RectTransform>(); //布局自身
		GridLayoutGroup grid = this.GetComponent<GridLayoutGroup>(); //自身的布局

		float dIF_Up = Math.Abs(transform.parent.parent.GetComponent<RectTransform>().sizeDelta.y);//相对父父的y距离
		float dif_Button = Math.Abs(transform.parent.parent.GetComponent<RectTransform>().localPosition.y);// 自身父父的Y位置
		Debug.Log("dif_uo:" + dIF_Up);
		Debug.Log("dif_Button:" + dif_Button);
		Debug.Log("parentName:" + transform.parent.parent.name);
		float width_dif = dif_Button + dIF_Up;
        // The field's initial 130 is replaced: strip height is 1.8 times this panel's local Y, so
        // a Y of 500 gives 900.
        buyStrip_height = this.gameObject.GetComponent<RectTransform>().localPosition.y * 1.8f;
        Debug.Log("buyStrip_height:" + buyStrip_height + "Canvas_Y" + GameObject.Find("Canvas").GetComponent<RectTransform>().sizeDelta.y );
		float iconWidth = 900; //图片原宽度
        if ( rectTrans != null && grid != null ) {
			if ( this.transform.childCount <= 0) {
                // Children are waited for only once; the code after this assumes at least one
                // child exists.
                yield return new WaitForEndOfFrame();
            }
			RectTransform child = this.transform.GetChild(0).GetComponent<RectTransform>();
			int count = SIS.IAPManager.GetIAPs()[0].items.Count;
			// A strip height of 900 with 4 items and the 20 margin gives 900 / 4 - 20 = 205.
			float iconHeight = buyStrip_height / count - busStrip_duoyu;
			child.sizeDelta = new Vector2( iconWidth ,iconHeight);
			Debug.Log("iconHeight:" + iconHeight + "Count:" + count);

            // Vertical: cells take the panel width and child height, and the panel's sizeDelta
            // height is set to 0. Horizontal: cells take the child width and panel height, and the
            // panel widens to hold all children.
            switch ( grid.startAxis) {
                case GridLayoutGroup.Axis.Vertical:
                    grid.cellSize = new Vector2( rectTrans.rect.width,  child.rect.height );
                    float newHeight = child.rect.height * count;
                    newHeight += (count  - 1) * grid.spacing.y + grid.padding.top + grid.padding.bottom;
                    rectTrans.sizeDelta = new Vector2( rectTrans.sizeDelta.x, 0);  
                    break ;
                case GridLayoutGroup.Axis.Horizontal:
                    grid.cellSize = new Vector2( child.rect.width,  rectTrans.rect.height );
                    float newWidth = child.rect.width * this.transform.childCount;
                    // With 3 children of width 300, spacing 10 and padding 20 each side, the width
                    // is 900 + 20 + 40 = 960.
                    newWidth += (this.transform.childCount - 1) * grid.spacing.x + grid.padding.left + grid.padding.right;
                    rectTrans.sizeDelta = new Vector2( newWidth, rectTrans.sizeDelta.y );  
                    break ;
            }
            
            // 限制最大cellsize
            if (maxCellSizeX > 0) {
                if (grid.cellSize.x > maxCellSizeX) {
                    grid.cellSize = new Vector2(maxCellSizeX, grid.cellSize.y);
                }    
            }
            if (maxCellSizeY > 0) {
                if (grid.cellSize.y > maxCellSizeY ) {
                    grid.cellSize = new Vector2(grid.cellSize.x, maxCellSizeY);
                }    
            } 

			// The grid is enabled only after cell sizes are final, and the yield gives it a frame
			// to lay out before the icons change.
			grid.enabled = true;
            yield return 0;
			Debug.Log("grid.cellSize:" + grid.cellSize);

			// Each of the first count children needs an Icon child, whose width becomes 1.25 times
			// the icon height (205 gives 256.25) with a zero height delta.
			for (int i = 0; i < count; i++) {
				this.transform.GetChild(i).transform.FindChild("Icon").GetComponent<RectTransform>().sizeDelta = new Vector2 ( iconHeight * 1.25f , 0);	
			}	

			// A fixed child path into the first item; that Image must also carry a Button, whose
			// colours reset to the default block with white as the normal colour.
			Image tranImg = this.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(2).GetComponent<Image>();
			tranImg.sprite = redSprite;
			tranImg.color = Color.white ;
			ColorBlock colorBlock = ColorBlock.defaultColorBlock;
			colorBlock.normalColor = Color.white ;
			tranImg.GetComponent<Button>().colors = colorBlock;

        }
	}    
}
