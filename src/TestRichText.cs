/*
 * Exercises delegate add and remove: bca is added to abc and then removed, which leaves abc null.
 */
using UnityEngine;

public class TestRichText : MonoBehaviour {
    System.Action abc;
    System.Action bca;
    void Start()
    {
        bca = () => {
            print("test1");
        };
        abc += bca;
        abc -= bca;
        // After the removal abc is null, so the check skips the call and nothing prints.
        if (abc != null) abc();
    }
    static System.Action bt;
    void Update()
    {
        
    }
    void test1() {
        print("test1");
    }
    void test2() {
        print("test2");
    }
}
