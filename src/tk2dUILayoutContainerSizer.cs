/*
 * Arranges a container's child layouts in a single row or column, splitting the container's
 * bounds, minus margins and inter-item spacing, among the items. Fixed items keep their current
 * extent, fill-percentage items take a share of the space, and the remaining items divide what is
 * left by their proportion weights. DoChildLayout then places the items in list order and
 * accumulates the extent they use in innerSize.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/UI/Core/tk2dUILayoutContainerSizer")]
public class tk2dUILayoutContainerSizer : tk2dUILayoutContainer {
    public bool horizontal = false;
    public float spacing = 0.0f;
    public bool expand = true;
    public Vector2 margin = Vector2.zero;

    /// <summary>
    /// Adds each entry of item.layoutItems whose game object name matches a child transform of
    /// item; the outer loop runs over children, so entries are added in child order, and repeated
    /// names add an entry more than once.
    /// </summary>
    public void AddLayout(tk2dUILayout item)
    {
        foreach ( Transform cTranform in item.transform )
        {
            foreach ( tk2dUILayoutItem lItem in item.layoutItems )
            {
                if ( lItem.gameObj.name == cTranform.gameObject.name )
                {
                    base.AddLayout( item , lItem );
				}
			}
		}
    }

    public void SetAllProportionLayout()
    {
        foreach (tk2dUILayoutItem item in layoutItems)
        {
            item.fixedSize = false;
            // A fillPercentage of -1 fails the greater-than-zero test in DoChildLayout, so these
            // items take the proportional branch.
            item.fillPercentage = -1;
            item.sizeProportion = 1;
        }
    }

    public void SetAllFixedLayout()
    {
        foreach (tk2dUILayoutItem item in layoutItems)
        {
            item.fixedSize = true;
            item.fillPercentage = -1;
            item.sizeProportion = 1;
        }
    }
    
    protected override void DoChildLayout() {
        int numItems = layoutItems.Count;
        if (numItems == 0)
            return;
        
        float totalWidth = bMax.x - bMin.x - margin.x * 2;
        float totalHeight = bMax.y - bMin.y - margin.y * 2;
        // Size available along the stacking axis, e.g. height 100, margin.y 5, spacing 2 and 3
        // items gives 100 - 10 - 4 = 86.
        float totalSize = (horizontal ? totalWidth : totalHeight) - spacing * (numItems - 1);
        float fillRatio = 1.0f;
        float remainingSize = totalSize;
        float totalProportion = 0.0f;
        
        float[] itemSizes = new float[numItems];
        
        for (int i = 0; i < numItems; ++i) {
            tk2dUILayoutItem layoutItem = layoutItems[i];
            
            if (layoutItem.fixedSize) {
                itemSizes[i] = horizontal ? 
                        layoutItem.layout.bMax.x - layoutItem.layout.bMin.x :
                        layoutItem.layout.bMax.y - layoutItem.layout.bMin.y;
                
                remainingSize -= itemSizes[i];
            }
            else if (layoutItem.fillPercentage > 0.0f) {
                // Each percentage applies to the fill share still unclaimed, so two items at 50%
                // get ratios 0.5 and then 0.25.
                float ratio = fillRatio * layoutItem.fillPercentage / 100.0f;
                itemSizes[i] = totalSize * ratio;
                
                remainingSize -= itemSizes[i];
                fillRatio -= ratio;
            }
            else {
                totalProportion += layoutItem.sizeProportion;
            }
        }

        for (int i = 0; i < numItems; ++i) {
            tk2dUILayoutItem layoutItem = layoutItems[i];
            // Proportional items split what fixed and fill items left by weight, e.g. 60 remaining
            // with weights 1 and 2 gives 20 and 40.
            if (!layoutItem.fixedSize && layoutItem.fillPercentage <= 0.0f)
                itemSizes[i] = (remainingSize * layoutItem.sizeProportion / totalProportion);
        }


        Vector3 start = Vector3.zero, end = Vector3.zero;
        float currentPos = 0.0f;
        Matrix4x4 toWorld = transform.localToWorldMatrix;
        
        if (horizontal)
        {
            // Starts from margins plus spacing; each item's size is added in the placement loop
            // below.
            innerSize = new Vector2(margin.x * 2 + spacing * (numItems - 1), bMax.y - bMin.y);
        }
        else
        {
            innerSize = new Vector2(bMax.x - bMin.x, margin.y * 2 + spacing * (numItems - 1));
        }

        for (int i = 0; i < numItems; ++i) {
            tk2dUILayoutItem layoutItem = layoutItems[i];

            // Maps the item's local coordinates into this container's local space, used to keep
            // its own cross-axis extent when not expanding.
            Matrix4x4 mat = transform.worldToLocalMatrix * layoutItem.gameObj.transform.localToWorldMatrix; 

            if (horizontal) {
                if (expand) {
                    start.y = bMin.y + margin.y;
                    end.y = bMax.y - margin.y;
                }
                else {
                    start.y = mat.MultiplyPoint(layoutItem.layout.bMin).y;
                    end.y = mat.MultiplyPoint(layoutItem.layout.bMax).y;
                }
                
                start.x = bMin.x + margin.x + currentPos;
                end.x = start.x + itemSizes[i];
            }
            else {
                if (expand) {
                    start.x = bMin.x + margin.x;
                    end.x = bMax.x - margin.x;
                }
                else {
                    start.x = mat.MultiplyPoint(layoutItem.layout.bMin).x;
                    end.x = mat.MultiplyPoint(layoutItem.layout.bMax).x;
                }
                
                // Vertical stacking runs from the top edge downward, so the first item sits just
                // below the top margin.
                end.y = bMax.y - margin.y - currentPos;
                start.y = end.y - itemSizes[i];
            }
            
            // Bounds are computed in container space and converted to world space for SetBounds.
            layoutItem.layout.SetBounds(toWorld.MultiplyPoint(start), toWorld.MultiplyPoint(end));

            currentPos += itemSizes[i] + spacing;
            if (horizontal)
            {
                innerSize.x += itemSizes[i];
            }
            else
            {
                innerSize.y += itemSizes[i];
            }
        }
    }
}
