using System;
using System.Collections;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Vulcan.Runtime;

[
StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto)
]
internal struct ArraySortComparer:IComparer {
	ICodeblock _cb;
	
	public ArraySortComparer(ICodeblock cb) {
		_cb = cb;
	}
	
	public int Compare(Object x, Object y) {
		if (x.Equals(y))
			return 0;
		if ((Boolean) _cb.EvalBlock(new object[]{x, y}))
			return -1;
		return 1;
	}
}

namespace Vulcan {

	/// <summary>
	/// Represents the Vulcan <i>ARRAY</i> type.
	/// </summary>
	[
	StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto)
	]
	[System.Diagnostics.DebuggerDisplay("Count = {Count}",Type="ARRAY")] 
	public sealed class __Array{
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		private ArrayList	_array;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private bool 		_isLocked;

		/// <summary>
		/// Constructor.
		/// </summary>
		public __Array()
		{
			_array = new ArrayList();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public __Array(int capacity)
		{
			_array = new ArrayList(capacity);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public __Array(params __Usual[] elements)
		{
			_array = new ArrayList(elements);
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public __Array(object[] elements)
		{
			int numelements = elements.Length;
			_array = new ArrayList(numelements);
			for (int i = 1; i <= numelements; i++)
				_array.Add(new __Usual(elements[i-1]));
		}

		/// <summary>
		/// Number of elements in the array
		/// </summary>
		/// <returns>INT</returns>
		public int Count { get { return _array.Count;}}
		

		public bool Locked {
			get { return _isLocked;}
		}

		/// <summary>
		/// Checks if an ARRAY is EMPTY.
		/// </summary>
		/// <returns>True if the specified ARRAY is empty. Otherwise, false.
		/// </returns>
		public bool IsEmpty {
			get { return _array.Count == 0;}
		}
		/// <summary>
		/// Gets the Length (number of elements) of an ARRAY.
		/// </summary>
		/// <returns>INT</returns>
		public int Length {
			get{ return _array.Count; }
		}
		bool CheckLock(){
			if (_isLocked)
				throw new Error(50u);
			return !_isLocked;
		}

		/// <summary>
		/// Converts an ARRAY to a STRING.
		/// </summary>
		/// <returns>STRING</returns>
		public override string ToString(){
			return "{[" + _array.Count.ToString() + "]}";
		}



		/// <summary>
		/// Locks an ARRAY. The array cannot be changed after it is locked.
		/// </summary>
		/// <returns>LOGIC</returns>
		/// <param name="_lock">true to lock it, false to unlock it</param>
		public bool Lock(bool _lock) {
			bool ret;
			
			ret = _isLocked;
			_isLocked = _lock;
			return ret;
		}

		/// <summary>
		/// Adds an element to the end of an ARRAY.
		/// </summary>
		/// <param name="u">A USUAL</param>
		public void Add(__Usual u) {
			if (CheckLock())
				_array.Add(u);
		}
		
		/// <summary>
		/// Adds the elements of an array to the end of another array.
		/// </summary>
		/// <param name="a">A ARRAY.</param>
		public void Add(__Array a)	{
			if (CheckLock())
				for(int i = 0, count = a.Count - 1; i <= count; i += 1)
					_array.Add(a._array[i]);
		}
		/// <summary>
		/// Inserts an element into an array at a specified subscript.
		/// </summary>
		/// <param name="index">The subscript where the element is to be inserted.</param>
		/// <param name="u">A USUAL</param>
		public void Insert(int index,__Usual u) {
			if (CheckLock())
				_array.Insert(index-1, u);
		}

		/// <summary>
		/// Inserts an element into an array at a specified subscript.
		/// </summary>
		/// <param name="index">The subscript where the element is to be inserted.</param>
		/// <param name="o">An object. object is converted to USUAL.</param>
		public void Insert(int index,object o) {
			if (CheckLock())
				_array.Insert(index-1, new __Usual(o));
		}
		/// <summary>
		/// Deletes an element from an ARRAY.
		/// </summary>
		/// <param name="index">The subscript of the element to be deleted.</param>
		public void RemoveAt(int index) {
			if (CheckLock())
				_array.RemoveAt(index-1);
		}
		/// <summary>
		/// Deletes a specified number of elements from an ARRAY.
		/// </summary>
		/// <param name="index">The subscript of the first element to be deleted.</param>
		/// <param name="count">The number of elements to be deleted.</param>
		public void RemoveAt(int index, int count) {
			if (CheckLock())
				_array.RemoveRange(index-1, count);
		}

		/// <summary>
		/// Changes the size of an ARRAY after it has been created.
		/// </summary>
		/// <param name="newSize">The new number of elements in the array.</param>
		public void Resize(int newSize)	{
			int current = _array.Count;
			if (CheckLock()){
				if (newSize == 0)
					_array.Clear();
				else if (newSize > current){
					for(;current+1 <= newSize; current +=1 )
						_array.Add(new __Usual());
				}
				else
					_array.RemoveRange(newSize, current-newSize );
			}
		}
		/// <summary>
		/// Orders the elements of a one-dimensional ARRAY according to the collation sequence of another ARRAY.
		/// </summary>
		/// <param name="startIndex">The starting position of the range to be sorted.</param>
		/// <param name="count">The number of elements to be sorted.</param>
		/// <param name="comparer">An object that implements the IComparer interface. For example, an AScan compare code block.</param>
		public void Sort(int startIndex, int count, IComparer comparer){
			if (CheckLock())
				_array.Sort(startIndex-1, count, comparer);
		}

		/// <summary>
		/// Creates a single-dimension ARRAY.
		/// </summary>
		/// <returns>ARRAY</returns>
		/// <param name="elements">The number of elements to create.</param>
		static public __Array __ArrayNew(int elements){
			__Array a;

			a = new __Array(elements);
			for(int i = 1;i <= elements;i++)
				a.Add(new __Usual());
			return a;
		}


		/// <summary>
		/// Creates a multidimensional ARRAY.
		/// </summary>
		/// <returns>ARRAY</returns>
		/// <param name="ranks">The number of elements in each array dimension.</param>
		public static __Array __ArrayNew(params int[] ranks)
		{
			if(ranks.Length == 0)
				return new __Array();
			return __ArrayNewHelper(ranks, 1);
		}


		private static __Array __ArrayNewHelper(int[] ranks, int currentRank)
		{
			int elements = ranks[currentRank - 1];
			__Array result = new __Array(elements);

			if(currentRank == ranks.Length)
			{
				for(int i = 1; i <= elements; i += 1)
					result.Add(new __Usual());
			}
			else
			{
				int nextRank = currentRank + 1;
				for (int i = 1; i <= elements; i += 1)
					result.Add((__Usual)__ArrayNewHelper(ranks, nextRank));
			}
			return result;
		}

		/// <summary>
		/// Replaces an element in an ARRAY with another element.
		/// </summary>
		/// <returns>USUAL</returns>
		/// <param name="u">The element that replaces the array element.</param>
		/// <param name="index">The position of the element in the array to be replaced.</param>
		public __Usual __SetElement(__Usual u, int index)
		{
			if (CheckLock())
				if (u == __Usual.op_Implicit(null))
					_array[index] = new __Usual((object)null);
				else
					_array[index] = u;
			return u;
		}

		/// <summary>
		/// Assigns a new value to an element in a multidimensional ARRAY.
		/// </summary>
		/// <returns>USUAL</returns>
		/// <param name="u">The value to be assigned to the specified element.</param>
		/// <param name="index">A Sequential arguments, specifying the value to be set, and subscripts that precisely specify the location of the element.</param>
		public __Usual __SetElement(__Usual u, params int[] index){
			int indices = index.Length;
			int i;
			__Array parent = this;
			for(i = 1; i <= indices-1; i += 1){
				__Usual v = (__Usual)parent._array[index[i-1]];
				if (v.UsualType != UsualType.ARRAY)
					throw new Error(1u);
				parent = (__Array)v;
			}
			if (parent.CheckLock())
				parent.__SetElement(u,index[i-1]);
			return u;
		}

		/// <summary>
		/// Gets or sets an element by its zero-based subscripts (one per dimension).
		/// </summary>
		public __Usual this[params int[] index] {
			get { return __GetElement(index); }
			set { __SetElement(value, index); }
		}

		/// <summary>
		/// Return the value of an element from an ARRAY.
		/// </summary>
		/// <returns>USUAL</returns>
		/// <param name="index">The position of the element being accessed in the array.</param>
		public __Usual __GetElement(int index){
			return (__Usual) _array[index];
		}

		/// <summary>
		/// Returns the value of an element from a multidimensional ARRAY.
		/// </summary>
		/// <returns>USUAL</returns>
		/// <param name="index">Subscripts that precisely specify location of the element in the array. The element is in a nested ARRAY.</param>
		public __Usual __GetElement(params int[] index){
			int indices = index.Length;
			int i;
			__Array parent = this;
			for(i = 1; i <= indices-1; i += 1){
				__Usual v = (__Usual)parent._array[index[i-1]];
				if (VulcanRTFuncs.Functions.IsNil(v))
					return v;
				if (v.UsualType != UsualType.ARRAY)
					throw new Error(1u);
				parent = (__Array)v;
			}
			return (__Usual)parent._array[index[i-1]];
		}
	}
}
