/*
 * Property attribute holding a page capacity, set by its constructor, and a current page that
 * starts at zero.
 */
using UnityEngine;

public class PagesAttribute : PropertyAttribute
{
    public int capacity;
    public int current;

    public PagesAttribute(int pages)
    {
        capacity = pages;
    }
}
