using System;
    
public static class ArrayHelper 
{
    /// <summary>
    /// Elements are compared by their ToString text, so different objects with equal text match. A
    /// null element throws.
    /// </summary>
    public static bool AreEqual(Object[] A, Object[] B)
    {
        // Check for the same size
        if (A.Length != B.Length)
        { return false; }
        // Check that items in A are in B
        for (int i = 0; i < A.Length; i++)
        {
            if (A[i].ToString() != B[i].ToString())
            { return false; }
        }
        // Return true as both A and B are the same
        return true;
    }

    /// <summary>
    /// Returns a new array of the same type. Growing fills the new slots with defaults (byte[5] to
    /// 8 adds three zeros), and shrinking drops the tail.
    /// </summary>
    public static Array ReDimPreserve(Array inputArray, int newSize)
     {
        Array outputArray = (Array)Activator.CreateInstance(inputArray.GetType(), new object[] { newSize });
        Array.Copy(inputArray, outputArray, Math.Min(inputArray.Length, outputArray.Length));
        return outputArray;
     }
    
    /// <summary>
    /// Shifts later elements left inside inputArray itself, then returns a copy one element
    /// shorter.
    /// </summary>
    public static Array RemoveElement(Array inputArray, int elementIndex)
    {
        for (int i = elementIndex; i < inputArray.GetUpperBound(0); i++)
        {
            inputArray.SetValue(inputArray.GetValue(i + 1), i);
        }
        return ArrayHelper.ReDimPreserve(inputArray, inputArray.GetUpperBound(0));
    }
}
