/*
 * Recolors a background texture and multiplies it by a mask of the same size, producing a new
 * RGBA32 texture. Later, single configured colors can be recolored without redoing the whole
 * image. Initialize reads both textures into pixel arrays and indexes the color table. The first
 * Combine visits every pixel, picks its output color, and records the runs of pixels that carry
 * each configured color. ChangeColorDestination stores a new destination color and marks one
 * pending index, and the next Combine repaints only that color's runs. When combineOnStart is
 * false, the caller must call Initialize before Combine.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One table entry: background pixels equal to sourceColor are painted with destinationColor before
/// the mask is applied.
/// </summary>
[System.Serializable]
public class ReplacingColors
{
    public Color32 sourceColor;
    public Color32 destinationColor;
}

public class CombineTextures : MonoBehaviour
{
    /// <summary>
    /// A run of consecutive pixels in the flat pixel array, given as its start index and its pixel
    /// count.
    /// </summary>
    private struct ColorPosition
    {
        public int position;
        public int length;
    }

    public bool combineOnStart = true;
    public Texture2D sourceBackgroundTexture;
    public Texture2D sourceMaskTexture;
    public List<ReplacingColors> colorConfiguration;
    /// <summary>
    /// Set while Combine runs; a Combine call that finds it already set returns null and changes
    /// nothing.
    /// </summary>
    public bool inProgress;
    /// <summary>
    /// When false, the first combine keeps the background's own colors, but it still records their
    /// runs so later color changes can repaint them.
    /// </summary>
    public bool colorizeOnInit;

    public Texture2D destinationTexture;
    private Color32[] backgroundTextureArray;
    private Color32[] maskTextureArray;
    private Color32[] destinationTextureArray;
    /// <summary>
    /// Stays false until the first Combine has built the whole destination array; after that,
    /// Combine only patches the runs of a changed color.
    /// </summary>
    private bool initializedDestinationTexture;
    private bool initialized;

    //Reuse to optimize. Key color hashing
    Dictionary<int, ReplacingColors> destinationColorsBySource = new Dictionary<int, ReplacingColors>();
    /// <summary>
    /// Keyed by the entry's index in colorConfiguration, each list holds that color's pixel runs,
    /// filled during the first Combine.
    /// </summary>
    Dictionary<int, List<ColorPosition>> positionsBySourceColorIndex = new Dictionary<int, List<ColorPosition>>();

    //For runtime change of color
    int indexColorToChange = -1;

    protected virtual void Start()
    {
        if (combineOnStart)
        {
            Initialize();
            // When combining at start, configured destination colors are always applied on the
            // first pass, whatever the inspector value is.
            colorizeOnInit = true;
            Combine();
        }
    }

    public void Initialize()
    {
        // Repeat calls return here, so the lookup tables are built once, and later edits to source
        // colors are not re-indexed.
        if (initialized)
        {
            return;
        }

        destinationTexture = new Texture2D(sourceBackgroundTexture.width, sourceBackgroundTexture.height, TextureFormat.RGBA32, false);

        // The mask is read at the same index as the background, so it needs at least as many
        // pixels; both arrays run row by row from the bottom row up.
        backgroundTextureArray = sourceBackgroundTexture.GetPixels32();
        maskTextureArray = sourceMaskTexture.GetPixels32();
        destinationTextureArray = new Color32[backgroundTextureArray.Length];
               
        //Prepare somethings as color hash and empty lists of positions
        if (colorConfiguration != null && colorConfiguration.Count > 0)
        {
            for (int i = 0; i < colorConfiguration.Count; ++i)
            {
                // Keys are color hash codes; two entries with the same source color produce the
                // same key, and Dictionary.Add then throws.
                destinationColorsBySource.Add(colorConfiguration[i].sourceColor.GetHashCode(), colorConfiguration[i]);
                positionsBySourceColorIndex.Add(i, new List<ColorPosition>());
            }
        }

        initialized = true;
    }
    
    public virtual Texture2D Combine()
    {
        if (inProgress)
        {
            return null;
        }
        inProgress = true;

        if (!initializedDestinationTexture)
        {
            // The full pass also fills the run lists, so it has to happen before any targeted
            // replacement can work.
            CombineAndInitializeDestination();

            initializedDestinationTexture = true;
        }
        else if (indexColorToChange >= 0)
        {
            // Later calls repaint only the runs of the one pending color; with nothing pending,
            // the unchanged array is simply uploaded again.
            ReplaceColorInDestination();
        }

        destinationTexture.SetPixels32(destinationTextureArray);
        // The same Texture2D instance is returned on every call, which lets the sprite and image
        // subclasses keep the sprite they created on the first call.
        destinationTexture.Apply();

        inProgress = false;

        return destinationTexture;
    }

    /// <summary>
    /// Only one pending index is kept, so changing two colors between combines updates both entries
    /// but repaints only the pixels of the last one changed.
    /// </summary>
    public void ChangeColorDestination(int colorIndex, Color color)
    {
        if (colorConfiguration != null)
        {
            if (colorIndex < colorConfiguration.Count)
            {
                // An unchanged color leaves the pending index as it was, so no repaint is
                // scheduled.
                if (color != colorConfiguration[colorIndex].destinationColor)
                {
                    colorConfiguration[colorIndex].destinationColor = color;
                    indexColorToChange = colorIndex;
                }
            }
        }
    }

    /// <summary>
    /// Returns the entry whose source color hashes to the same key, or null when no entry does.
    /// </summary>
    private ReplacingColors GetRaplacingColorBySource(Color32 sourceColor)
    {
        ReplacingColors replacingColor = null;

        if (!destinationColorsBySource.TryGetValue(sourceColor.GetHashCode(), out replacingColor))
        {
            replacingColor = null;
        }

        return replacingColor;
    }

    /// <summary>
    /// Adds index to the run list of the first entry whose source color matches, extending the last
    /// run when index directly follows it. For example, matching pixels 4, 5, 6 and 9 give the runs
    /// (4,3) and (9,1). Indexes arrive in increasing order, so runs never overlap; pixels matching
    /// no entry are not recorded.
    /// </summary>
    private void RegisterPositionBySourcecolor(Color sourceColor, int index)
    {
        for (int i = 0; i < colorConfiguration.Count; ++i)
        {
            ReplacingColors replacingColor = colorConfiguration[i];
            List<ColorPosition> positions = null;

            if (replacingColor != null && replacingColor.sourceColor == sourceColor)
            {                
                if (positionsBySourceColorIndex.TryGetValue(i, out positions))
                {
                    if (positions.Count > 0)
                    {
                        ColorPosition lastPosition = positions[positions.Count - 1];
                        if (lastPosition.position + lastPosition.length == index)
                        {
                            //Sumamos a la seccion actual 
                            ColorPosition newPosition;
                            newPosition.position = lastPosition.position;
                            newPosition.length = lastPosition.length + 1;

                            positions[positions.Count - 1] = newPosition; //encapsular
                        }
                        else
                        {
                            //nueva seccion solo donde estamos porque esta discontinuo respecto a la anterior
                            ColorPosition newPosition;
                            newPosition.position = index;
                            newPosition.length = 1;

                            positions.Add(newPosition);
                        }
                    }
                    else
                    {
                        //primera posicion
                        ColorPosition newPosition;
                        newPosition.position = index;
                        newPosition.length = 1;

                        positions.Add(newPosition);
                    }
                }
                break;
            }
        }
    }

    /// <summary>
    /// Multiplies channel by channel, so a white mask keeps the color and darker or transparent
    /// mask pixels darken or fade it. Example: red (255,0,0,255) times mask (128,128,128,255) gives
    /// about (128,0,0,255) once converted back to Color32.
    /// </summary>
    private Color CombineColors(Color color1, Color color2)
    {
        return new Color(color1.r * color2.r / 1, color1.g * color2.g / 1, color1.b * color2.b / 1, color1.a * color2.a / 1);
    }

    private void CombineAndInitializeDestination()
    {
        {
            Color32 initialColor;
            Color32 maskColor;
            Color32 resultColor;
            ReplacingColors replacingColor;

            for (int i = 0; i < backgroundTextureArray.Length; ++i)
            {
                initialColor = backgroundTextureArray[i];
                maskColor = maskTextureArray[i];
                resultColor = Color.white;
                replacingColor = null;

                // Pixels that are transparent in either texture become fully clear and join no
                // run, so later color changes never touch them.
                if (initialColor.a == 0 || maskColor.a == 0)
                {
                    resultColor = Color.clear;
                }
                else
                {
                    if (colorConfiguration != null && colorConfiguration.Count > 0)
                    {
                        if (colorizeOnInit)
                        {
                            replacingColor = GetRaplacingColorBySource(initialColor);
                            if (replacingColor != null)
                            {
                                resultColor = replacingColor.destinationColor;
                            }
                            else //esto deberia de no darse
                            {
                                resultColor = initialColor;
                            }
                        }
                        else
                        {
                            resultColor = initialColor;
                        }
                        // The run is recorded whether or not the destination color was applied
                        // above.
                        RegisterPositionBySourcecolor(initialColor, i);
                    }
                    else
                    {
                        resultColor = initialColor;
                    }
                }

                resultColor = CombineColors(resultColor, maskColor);  
                destinationTextureArray[i] = resultColor;
            }
        }
    }

    private void ReplaceColorInDestination()
    {
        // The entry is looked up again through the hash table; if none is found, the runs are
        // painted white.
        ReplacingColors replacingColor = GetRaplacingColorBySource(colorConfiguration[indexColorToChange].sourceColor);
        List<ColorPosition> positions;
        if (positionsBySourceColorIndex.TryGetValue(indexColorToChange, out positions))
        {
            Color32 newColor = Color.white;
            if (replacingColor != null)
            {
                newColor = replacingColor.destinationColor;   
            }

            // Each run is recomputed from the untouched mask array, so repeated color changes
            // never compound.
            for (int i = 0; i < positions.Count; ++i)
            {
                int position = positions[i].position;
                int length = position + positions[i].length;
                for (int j = position; j < length; ++j)
                {
                    destinationTextureArray[j] = CombineColors(newColor, maskTextureArray[j]);
                }
            }
        }

        // Clearing the pending index stops the next Combine from repainting the same runs again.
        indexColorToChange = -1;
    }
}
