using UnityEngine;


/// <summary>
/// <para>트랜스폼의 확장 기능을 정의한 클래스 입니다</para>
/// </summary>
public static class TransformExtension
{
    /// <summary>
    /// <para>aParent 오브젝트에서 이름을 기준으로 Child를 재귀적으로 찾습니다</para>
    /// </summary>
    /// <param name="aParent">자식 오브젝트를 찾기 위한 부모 오브젝트</param>
    /// <param name="aName">자식 찾을 오브젝트의 이름</param>
    public static Transform FindChildByRecursive(this Transform aParent, string aName)
    {
        // Direct children are checked before descending, then each subtree is searched depth-first
        // in sibling order. Null means no descendant has the name.
        var result = aParent.Find(aName);
        if (result != null)
            return result;

        foreach (Transform child in aParent)
        {
            result = child.FindChildByRecursive(aName);
            if (result != null)
                return result;
        }
        return null;
    }
}
