/*
 * Attribute that carries a single integer size in a public field.
 */
using System;


public class ArrayAttribute: System.Attribute
{
    public int size;
    public ArrayAttribute(int size)
    {
        this.size = size;
    }
}
