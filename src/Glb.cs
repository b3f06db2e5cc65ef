/// <summary>
/// One shared instance of T, created on first use.
/// </summary>
public static class Glb<T> where T : class, new() {
	static T _inst;

	public static T Inst {
		get {
			if (_inst == null)
				_inst = new T();
			return _inst;
		}
	}
}
