/*
 * Holds a Lua script as text. The script loads the game and UnityEngine assemblies through luanet,
 * imports Unity types and defines an Awake function. That function prints the object's name, logs
 * a number, calls test1 on this component and prints Vector3.one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ULuaTestScript : MonoBehaviour
{
	string data;
	public TextAsset text;//文件引用
	protected void Awake()
	{
		string luaData = 
	@"luanet.load_assembly(""Assembly-CSharp"")
luanet.load_assembly('UnityEngine')
Vector2 = luanet.import_type('UnityEngine.Vector2')
Vector3 = luanet.import_type('UnityEngine.Vector3')
GameObject = luanet.import_type('UnityEngine.GameObject')
luanet.import_type('System.Collections.Generic.List')
Debug = luanet.import_type('UnityEngine.Debug')
prompt = transform:GetComponent('ULuaTestScript')
function Awake(message)
    print(gameObject.name)--打印对象名称
     Debug.Log(121121)--调用unity静态方法，打印日志
     prompt:test1()--调用脚本方法
     print(Vector3.one)--调用静态属性
    return message
end
";//test.lua文件内容
	}
	/// <summary>
	/// The Lua text reaches this method through prompt:test1(); it only writes a log line.
	/// </summary>
	public void test1()
	{
		Debug.Log("unity methord test1");
	}
}
