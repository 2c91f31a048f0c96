/*
 * Tints the planet's far background layers by time of day. Each numbered table set belongs to one
 * shop background, BGShopIndex 1 to 5. Each table has four rows for time indices 0 to 3 and
 * columns for red, green, blue and alpha, and any other BGShopIndex leaves the sprites untouched.
 * setInitColorFarBG applies a row at once, while setfadeColorFarBG tweens from the previous time's
 * row to the new one over 15 seconds, using iTween callbacks named by string. Some backgrounds
 * tint only some of their layers, and backgrounds 1 and 5 also show or hide the night container.
 */
using UnityEngine;

public class farBGManager : MonoBehaviour
{
    public int BGShopIndex;

    public Transform frontBGContainer;
    public Transform middleBGContainer;
    public Transform backBGContainer;
    public GameObject nightContainer;

    // 1
    float[,] fBGColor1 = {{1.0f,1.0f,1.0f,1.0f},{1.0f,1.0f,1.0f,1.0f},{0.88f,0.68f,0.64f,1.0f},{0.64f,0.64f,0.72f,1.0f}};
    float[,] mBGColor1 = {{1.0f,0.92f,0.92f,1.0f},{1.0f,1.0f,1.0f,1.0f},{1.0f,0.8f,0.8f,1.0f},{0.72f,0.76f,0.92f,1.0f}};
    float[,] bBGColor1 = {{1.0f,0.92f,0.92f,1.0f},{1.0f,1.0f,1.0f,1.0f},{1.0f,0.72f,0.72f,1.0f},{0.72f,0.72f,0.8f,1.0f}};

    // 2
    float[,] mBGColor2 = {{1.0f,0.82f,0.82f,1.0f},{1.0f,1.0f,1.0f,1.0f},{1.0f,0.84f,0.84f,1.0f},{0.75f,0.7f,0.94f,1.0f}};
    float[,] bBGColor2 = {{1.0f,0.9f,0.9f,1.0f},{1.0f,1.0f,1.0f,1.0f},{1.0f,0.92f,0.92f,0.85f},{0.65f,0.68f,0.92f,1.0f}};
   
    // 3
    float[,] bBGColor3 = {{0.94f,0.94f,0.94f,1.0f},{1.0f,1.0f,1.0f,1.0f},{1.0f,0.88f,0.88f,1.0f},{0.74f,0.74f,1.0f,1.0f}};

    // 4
    float[,] fBGColor4 = {{1.0f,0.9f,0.86f,1.0f},{1.0f,1.0f,1.0f,1.0f},{1.0f,0.86f,0.86f,1.0f},{0.86f,0.86f,1.0f,1.0f}};
    float[,] mBGColor4 = {{1.0f,0.96f,0.84f,1.0f},{1.0f,1.0f,1.0f,1.0f},{1.0f,0.84f,0.84f,1.0f},{0.84f,0.84f,1.0f,1.0f}};
    float[,] bBGColor4 = {{0.96f,1.0f,0.84f,1.0f},{1.0f,1.0f,1.0f,1.0f},{1.0f,0.88f,0.88f,1.0f},{0.88f,0.88f,1.0f,1.0f}};

    // 5
    float[,] fBGColor5 = {{1.0f,0.84f,0.84f,1.0f},{1.0f,1.0f,1.0f,1.0f},{1.0f,1.0f,1.0f,0.0f},{1.0f,1.0f,1.0f,0.0f}};
    float[,] mBGColor5 = {{1.0f,1.0f,1.0f,0.0f},{1.0f,1.0f,1.0f,0.0f},{1.0f,1.0f,1.0f,1.0f},{1.0f,1.0f,1.0f,0.0f}};
    float[,] bBGColor5 = {{1.0f,1.0f,1.0f,0.0f},{1.0f,1.0f,1.0f,0.0f},{1.0f,1.0f,1.0f,0.0f},{1.0f,1.0f,1.0f,1.0f}};

    // startup
    public void setInitColorFarBG(int BGTimeIndex)
    {

        if(BGShopIndex==1)
        {
            setColorFrontBG(BGTimeIndex,fBGColor1);
            setColorMiddleBG(BGTimeIndex,mBGColor1);
            setColorBackBG(BGTimeIndex,bBGColor1);

            // For background 1 the night container appears at time indices 2 and 3. This startup
            // path only turns it on, never off.
            if (BGTimeIndex == 2 || BGTimeIndex == 3)
            {
                nightContainer.SetActive(true);                
            }

        }
        else if(BGShopIndex==2)
        {
            // Background 2 has no front-layer table, so its front sprites keep whatever color they
            // already have.
            setColorMiddleBG(BGTimeIndex,mBGColor2);
            setColorBackBG(BGTimeIndex,bBGColor2);
        }
        else if(BGShopIndex==3)
        {
            setColorBackBG(BGTimeIndex,bBGColor3);
        }
        else if(BGShopIndex==4)
        {
            setColorFrontBG(BGTimeIndex,fBGColor4);
            setColorMiddleBG(BGTimeIndex,mBGColor4);
            setColorBackBG(BGTimeIndex,bBGColor4);
        }
        else if(BGShopIndex==5)
        {
            // Background 5 works by alpha. The front layer is opaque at times 0 and 1, the middle
            // layer only at 2 and the back layer only at 3, so the layers take turns being visible
            // rather than being tinted.
            setColorFrontBG(BGTimeIndex,fBGColor5);
            setColorMiddleBG(BGTimeIndex,mBGColor5);
            setColorBackBG(BGTimeIndex,bBGColor5);     

            if (BGTimeIndex == 3)
            {
                nightContainer.SetActive(true);                
            }       
        }
    }

    // Fade
    public void setfadeColorFarBG(int BGTimeIndex)
    {
        if(BGShopIndex==1)
        {
            spriteFadeFromTo("fadeColorFrontBG",BGTimeIndex,fBGColor1,15);
            spriteFadeFromTo("fadeColorMiddleBG",BGTimeIndex,mBGColor1,15);
            spriteFadeFromTo("fadeColorBackBG",BGTimeIndex,bBGColor1,15);
            
            if (BGTimeIndex == 2 || BGTimeIndex == 3){
                nightContainer.SetActive(true);                
            }
            // At time 0 the night container is hidden again. Time 1 leaves it as it was.
            if (BGTimeIndex == 0){
                nightContainer.SetActive(false);
            }
            
        }
        else if(BGShopIndex==2)
        {
            spriteFadeFromTo("fadeColorMiddleBG",BGTimeIndex,mBGColor2,15);
            spriteFadeFromTo("fadeColorBackBG",BGTimeIndex,bBGColor2,15);
        }
        else if(BGShopIndex==3)
        {
            spriteFadeFromTo("fadeColorBackBG",BGTimeIndex,bBGColor3,15);
        }
        else if(BGShopIndex==4)
        {
            spriteFadeFromTo("fadeColorFrontBG",BGTimeIndex,fBGColor4,15);
            spriteFadeFromTo("fadeColorMiddleBG",BGTimeIndex,mBGColor4,15);
            spriteFadeFromTo("fadeColorBackBG",BGTimeIndex,bBGColor4,15);
        }
        else if(BGShopIndex==5)
        {
            spriteFadeFromTo("fadeColorFrontBG",BGTimeIndex,fBGColor5,15);
            spriteFadeFromTo("fadeColorMiddleBG",BGTimeIndex,mBGColor5,15);
            spriteFadeFromTo("fadeColorBackBG",BGTimeIndex,bBGColor5,15);

            if (BGTimeIndex == 3){
                nightContainer.SetActive(true);                
            }
             if (BGTimeIndex == 0){
                nightContainer.SetActive(false);
            }
        }
    }

    // COLOR
    public void setColorFrontBG(int colorIndex=0,float[,] fBGColor=null)
    {                
        // Every child of the container must carry a tk2dSprite, and all of them get the same color
        // from row colorIndex.
        for(int i=0;i<frontBGContainer.childCount;i++)
        {
            frontBGContainer.GetChild(i).GetComponent<tk2dSprite>().color = new Color(fBGColor[colorIndex,0],fBGColor[colorIndex,1],fBGColor[colorIndex,2],fBGColor[colorIndex,3]);
        }        
    }
    public void setColorMiddleBG(int colorIndex=0,float[,] mBGColor=null)
    {                
        for(int i=0;i<middleBGContainer.childCount;i++)
        {
            middleBGContainer.GetChild(i).GetComponent<tk2dSprite>().color = new Color(mBGColor[colorIndex,0],mBGColor[colorIndex,1],mBGColor[colorIndex,2],mBGColor[colorIndex,3]);
        }        
    }
    public void setColorBackBG(int colorIndex=0,float[,] bBGColor=null)
    {                
        for(int i=0;i<backBGContainer.childCount;i++)
        {
            backBGContainer.GetChild(i).GetComponent<tk2dSprite>().color = new Color(bBGColor[colorIndex,0],bBGColor[colorIndex,1],bBGColor[colorIndex,2],bBGColor[colorIndex,3]);
        }        
    }
    
    // COLOR FADE
    void spriteFadeFromTo(string callName,int BGTimeIndex, float[,] BGColor=null,float time=15)
    {   
        
        // The previous row wraps around: time 0 fades from row 3, and time 2 fades from row 1.
        // BGTimeIndex must be 0 to 3.
        int spriteFromIdx = BGTimeIndex - 1;
        if (spriteFromIdx < 0)
        {
            spriteFromIdx = 3;
        }

        Color fromColor = new Color(BGColor[spriteFromIdx,0],BGColor[spriteFromIdx,1],BGColor[spriteFromIdx,2],BGColor[spriteFromIdx,3]);
        Color toColor = new Color(BGColor[BGTimeIndex,0],BGColor[BGTimeIndex,1],BGColor[BGTimeIndex,2],BGColor[BGTimeIndex,3]);
        // On every update iTween calls the method named callName on this GameObject with the
        // current Color, so callName must match one of the fadeColor methods below.
        iTween.ValueTo(gameObject, iTween.Hash("from", fromColor, "to", toColor, "time", time, "easetype", "linear", "onupdate", callName));    
    }

    /// <summary>
    /// Receives the boxed Color from iTween's onupdate and unboxes it for each sprite.
    /// </summary>
    void fadeColorFrontBG(object newColor)
    {              
        for(int i=0;i<frontBGContainer.childCount;i++)
        {
            frontBGContainer.GetChild(i).GetComponent<tk2dSprite>().color = (Color)newColor;
        }        
    }
    void fadeColorMiddleBG(object newColor)
    {                
        for(int i=0;i<middleBGContainer.childCount;i++)
        {
            middleBGContainer.GetChild(i).GetComponent<tk2dSprite>().color = (Color)newColor;
        }        
    }
    void fadeColorBackBG(object newColor)
    {                
        for(int i=0;i<backBGContainer.childCount;i++)
        {
            backBGContainer.GetChild(i).GetComponent<tk2dSprite>().color = (Color)newColor;
        }        
    }
}
