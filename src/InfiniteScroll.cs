/*
 * Makes a ScrollRect's children wrap around. When the content moves and the end child passes a
 * limit, that child is moved to the opposite end, one stored spacing past the current end item.
 * Start fixes the orientation, orders the two limits, lists the children by position with their
 * distances to neighbours, and turns scrolling off when the children fit between the limits.
 * Update gets the direction from the change in content position since the last frame. It moves at
 * most one child per frame and then finds the first and last children again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRect))]
public class InfiniteScroll : MonoBehaviour {
    public Transform limit1;
    public Transform limit2;

    private RectTransform content;
    private ChildDistances firstChild;
    private ChildDistances lastChild;
    private Vector3 lastContentPosition;
    private ScrollRect scrollRect;

    private ScrollOrientation scrollOrientation;
    private List<ChildDistances> itemList = new List<ChildDistances>();

    private void Start() {
        // Start's order matters: the limits are ordered using the orientation, and
        // ConfigureScrollRect reads the first and last children that ObtainChilds sets.
        content = this.gameObject.GetComponent<ScrollRect>().content;
        scrollRect = GetComponent<ScrollRect>();

        ConfigureOrientation();
        ConfigureLimits();
        ObtainChilds();
        ConfigureScrollRect();

        lastContentPosition = content.transform.position;
    }

    private void Update() {
        if (scrollRect.enabled == false) {
            return;
        }

        ScrollDirection currentScrollDirection = GetCurrentScrollDirection();

        // Moving towards positive x or y pushes the last child past limit2, so it is moved in
        // front of the first child; the other direction moves the first child after the last one.
        if (currentScrollDirection == ScrollDirection.POSITIVE && IsOutOfRange(lastChild.childTransform.position)) {
            lastChild.childTransform.position = GenerateFirstPositionByOrientation(lastChild.childTransform.position);

            ObtainFirstAndLastChilds();
        } else if (currentScrollDirection == ScrollDirection.NEGATIVE && IsOutOfRange(firstChild.childTransform.position)) {
            firstChild.childTransform.position = GenerateLastPositionByOrientation(firstChild.childTransform.position);

            ObtainFirstAndLastChilds();
        }

        // Stored after any move so the next frame's direction compares against this frame.
        lastContentPosition = content.transform.position;
    }

    private void ConfigureOrientation() {
        // Horizontal wins if both flags are set; if neither is set, vertical is switched on.
        if (scrollRect.horizontal) {
            scrollRect.vertical = false;

            scrollOrientation = ScrollOrientation.HORIZONTAL;
        } else {
            scrollRect.horizontal = false;
            scrollRect.vertical = true;

            scrollOrientation = ScrollOrientation.VERTICAL;
        }
    }

    private void ConfigureLimits() {
        Transform aux;

        switch (scrollOrientation) {
            case ScrollOrientation.HORIZONTAL:
                // Swapped so limit1 always has the lower coordinate, which IsOutOfRange relies on.
                if (limit1.position.x > limit2.position.x) {
                    aux = limit1;

                    limit1 = limit2;
                    limit2 = aux;
                }
                break;

            case ScrollOrientation.VERTICAL:
                if (limit1.position.y > limit2.position.y) {
                    aux = limit1;

                    limit1 = limit2;
                    limit2 = aux;
                }
                break;
        }
    }

    private void ConfigureScrollRect() {
        Vector3 posItemLast = Vector3.zero;
        Vector3 posItemFirst = Vector3.zero;

        switch (scrollOrientation) {
            case ScrollOrientation.HORIZONTAL:
                posItemLast = new Vector3(lastChild.childTransform.position.x + lastChild.positiveDist, lastChild.childTransform.position.y, lastChild.childTransform.position.z);
                posItemFirst = new Vector3(firstChild.childTransform.position.x - firstChild.negativeDist, firstChild.childTransform.position.y, firstChild.childTransform.position.z);
                break;

            case ScrollOrientation.VERTICAL:
                posItemLast = new Vector3(lastChild.childTransform.position.x, lastChild.childTransform.position.y + lastChild.positiveDist, lastChild.childTransform.position.z);
                posItemFirst = new Vector3(firstChild.childTransform.position.x, firstChild.childTransform.position.y - firstChild.negativeDist, firstChild.childTransform.position.z);
                break;
        }

        // Checks the span from one gap before the first child to one gap past the last. If it
        // passes a limit, scrolling stays on and Unrestricted stops the content springing back at
        // its ends; otherwise the ScrollRect is disabled and Update does nothing.
        if (IsOutOfRange(posItemLast) || IsOutOfRange(posItemFirst)) {
            scrollRect.enabled = true;

            scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        } else {
            scrollRect.enabled = false;
        }
    }

    private void ObtainChilds() {
        ChildDistances current = null;
        ChildDistances previous = null;
        ChildDistances next = null;
        // Expects at least two children, as the first item reads itemList[1].
        Transform firstContentChild = content.GetChild(0);
        Transform lastContentChild = content.GetChild(content.childCount - 1);
        bool change = false;

        switch (scrollOrientation) {
            case ScrollOrientation.HORIZONTAL:
                if (firstContentChild.position.x > lastContentChild.position.x) {
                    change = true;
                }
                break;

            case ScrollOrientation.VERTICAL:
                if (firstContentChild.position.y > lastContentChild.position.y) {
                    change = true;
                }
                break;
        }

        // Reversed when the first child lies past the last, so itemList runs from the lowest to
        // the highest coordinate.
        if (change) {
            for (int i = content.childCount - 1; i >= 0; i--) {
                itemList.Add(new ChildDistances(content.GetChild(i)));
            }
        } else {
            for (int i = 0; i < content.childCount; i++) {
                itemList.Add(new ChildDistances(content.GetChild(i)));
            }
        }

        for (int i = 0; i < itemList.Count; i++) {
            current = itemList[i];

            if (i == 0) {
                next = itemList[i + 1];

                // An end item uses the distance to its only neighbour for both sides; with
                // children at x 0, 100 and 250 the first gets 100/100, the middle 100/150 and the
                // last 150/150. Vector3.Distance is the full 3D distance, not one axis.
                current.negativeDist = Vector3.Distance(current.childTransform.position, next.childTransform.position);
                current.positiveDist = Vector3.Distance(current.childTransform.position, next.childTransform.position);
            } else if (i == itemList.Count - 1) {
                previous = itemList[i - 1];

                current.negativeDist = Vector3.Distance(current.childTransform.position, previous.childTransform.position);
                current.positiveDist = Vector3.Distance(current.childTransform.position, previous.childTransform.position);
            } else {
                previous = itemList[i - 1];
                next = itemList[i + 1];

                current.negativeDist = Vector3.Distance(current.childTransform.position, previous.childTransform.position);
                current.positiveDist = Vector3.Distance(current.childTransform.position, next.childTransform.position);
            }
        }

        firstChild = itemList[0];
        lastChild = itemList[itemList.Count - 1];
    }

    private void ObtainFirstAndLastChilds() {
        switch (scrollOrientation) {
            case ScrollOrientation.HORIZONTAL:
                foreach (ChildDistances item in itemList) {
                    // Starts from the current first and last items and takes any item lying
                    // further out on that axis.
                    if (item.childTransform.position.x < firstChild.childTransform.position.x) {
                        firstChild = item;
                    } else if (item.childTransform.position.x > lastChild.childTransform.position.x) {
                        lastChild = item;
                    }
                }
                break;

            case ScrollOrientation.VERTICAL:
                foreach (ChildDistances item in itemList) {
                    if (item.childTransform.position.y < firstChild.childTransform.position.y) {
                        firstChild = item;
                    } else if (item.childTransform.position.y > lastChild.childTransform.position.y) {
                        lastChild = item;
                    }
                }
                break;
        }
    }

    private bool IsOutOfRange(Vector3 position) {
        bool isOutOfRange = false;

        switch (scrollOrientation) {
            case ScrollOrientation.HORIZONTAL:
                // Comparisons are strict, so a position exactly on a limit counts as inside.
                isOutOfRange = position.x > limit2.position.x || position.x < limit1.position.x;
                break;

            case ScrollOrientation.VERTICAL:
                isOutOfRange = position.y > limit2.position.y || position.y < limit1.position.y;
                break;
        }

        return isOutOfRange;
    }

    private ScrollDirection GetCurrentScrollDirection() {
        ScrollDirection currentScrollDir = ScrollDirection.ZERO;

        switch (scrollOrientation) {
            case ScrollOrientation.HORIZONTAL:
                // An unchanged position gives ZERO, so no child is moved that frame.
                if (content.transform.position.x > lastContentPosition.x) {
                    currentScrollDir = ScrollDirection.POSITIVE;
                } else if (content.transform.position.x < lastContentPosition.x) {
                    currentScrollDir = ScrollDirection.NEGATIVE;
                }
                break;

            case ScrollOrientation.VERTICAL:
                if (content.transform.position.y > lastContentPosition.y) {
                    currentScrollDir = ScrollDirection.POSITIVE;
                } else if (content.transform.position.y < lastContentPosition.y) {
                    currentScrollDir = ScrollDirection.NEGATIVE;
                }
                break;
        }

        return currentScrollDir;
    }

    private Vector3 GenerateFirstPositionByOrientation(Vector3 childPosition) {
        Vector3 vector = Vector3.zero;

        switch (scrollOrientation) {
            case ScrollOrientation.HORIZONTAL:
                // With the first child at x 0 and a negativeDist of 100, the moved child goes to x
                // -100 and keeps its other coordinates.
                vector = new Vector3(firstChild.childTransform.position.x - firstChild.negativeDist, childPosition.y, childPosition.z);
                break;

            case ScrollOrientation.VERTICAL:
                vector = new Vector3(childPosition.x, firstChild.childTransform.position.y - firstChild.negativeDist, childPosition.z);
                break;
        }

        return vector;
    }

    private Vector3 GenerateLastPositionByOrientation(Vector3 childPosition) {
        Vector3 vector = Vector3.zero;

        switch (scrollOrientation) {
            case ScrollOrientation.HORIZONTAL:
                // With the last child at x 250 and a positiveDist of 150, the moved child goes to
                // x 400.
                vector = new Vector3(lastChild.childTransform.position.x + lastChild.positiveDist, childPosition.y, childPosition.z);
                break;

            case ScrollOrientation.VERTICAL:
                vector = new Vector3(childPosition.x, lastChild.childTransform.position.y + lastChild.positiveDist, childPosition.z);
                break;
        }

        return vector;
    }
}
