public static class SEGlobal
{
	// UnityEngine.Object 는 파괴된 뒤에도 null 로 본다.
	public static bool IsNotNull(object obj)
	{
		if (obj is UnityEngine.Object)
		{
			return (UnityEngine.Object)obj != null;
		}
		return obj != null;
	}
}
