/*
 * Frees unused assets, then loads the scene named by the static sceneName, draining a
 * bottom-anchored progress bar from 1 to 0 as loading advances.
 */
using UnityEngine;
using System.Collections;

public class Loading : MonoBehaviour {

    public Sprite spriteIcon;
    
    /// <summary>
    /// Must be set before this scene's Start runs.
    /// </summary>
    static public string sceneName;
    
    AsyncOperation asyncLoad;
    AsyncOperation unload;
    
    IEnumerator Start() {
        
        float progress = 1f;
        spriteIcon.progressBar[3] = progress;

        yield return new WaitForSeconds(0.1f);
        
        unload = Resources.UnloadUnusedAssets();
        
        while (!unload.isDone) {
            yield return null;
        }
        

        // Start load scene
        asyncLoad = Application.LoadLevelAsync(sceneName);
        
        do {
            // The bar shows what is left: load progress 0.25 gives a bar value of 0.75.
            progress = 1f - asyncLoad.progress;
            spriteIcon.ProgressBar(Sprite.ProgressDirection.Bottom, progress);
            
            yield return null;
        } while (!asyncLoad.isDone);
        
        progress = 0f;
        spriteIcon.progressBar[3] = progress;
        
    }
}
