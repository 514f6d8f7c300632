/*
 * Holds a serializable 2D position, z rotation in degrees and scale, and converts between them and
 * a Unity 4x4 matrix. The property setters only assign when the value differs and have no other
 * effect; Unity's Vector2 == tolerates tiny differences, while rotation is compared exactly.
 */
using UnityEngine;

namespace SVGImporter.Rendering
{
	[System.Serializable]
	public class SVGTransform2D : System.ICloneable
	{
		[SerializeField] protected Vector2 _position;
		[SerializeField] protected float _rotation;
		[SerializeField] protected Vector2 _scale = Vector2.one;
		
		public SVGTransform2D() {
			_position = Vector2.zero;
			_rotation = 0f;
			_scale = Vector2.one;
		}
		public SVGTransform2D(Vector2 position, float rotation, Vector2 scale) {
			_position = position;
			_rotation = rotation;
			_scale  = scale;
		}

		/// <summary>
		/// Copying from null keeps the field defaults, giving zero position, zero rotation and unit
		/// scale.
		/// </summary>
		public SVGTransform2D(SVGTransform2D transform) {
			SetTransform(transform);
		}

		[HideInInspector]
		public Vector2 position {
			get { return _position; }
			set {
				if(_position == value)
					return;
				_position = value;
			}
		}
		
		public float rotation {
			get { return _rotation; }
			set {
				if(_rotation == value)
					return;
				_rotation = value;
			}
		}
		
		public Vector2 scale {
			get { return _scale; }
			set {
				if(_scale == value)
					return;
				_scale = value;
			}
		}

		public Matrix4x4 matrix {
			// Matrix4x4.TRS applies scale first, then rotation about z, then translation.
			get { return Matrix4x4.TRS(new Vector3(_position.x, _position.y, 0f), Quaternion.Euler(0f, 0f, _rotation), new Vector3(_scale.x, _scale.y, 1f)); }
		}
		
		public object Clone() 
		{
			return new SVGTransform2D(_position, _rotation, _scale);
		}

		public void SetTransform(SVGTransform2D transform) {
			if(transform == null)
				return;
			_position = transform._position;
			_rotation = transform._rotation;
			_scale = transform._scale;
		}
		
		public void Reset() {
			_position = Vector2.zero;
			_rotation = 0f;
			_scale = Vector2.one;
		}
		
		public void TRS(Vector2 position, float rotation, Vector2 scale) {
			_position = position;
			_rotation = rotation;
			_scale  = scale;
		}
		
		/// <summary>
		/// Compares di 2 componenti
		/// </summary>
		public bool Compare(SVGTransform2D transform) {
			if(transform == null)
				return false;
			
			return (_position == transform._position) && (_rotation == transform._rotation) && (_scale == transform._scale);
		}

		/// <summary>
		/// Reads translation from the last column, rotation from the z and y columns via
		/// LookRotation, and scale as the lengths of the x and y parts of the first two columns.
		/// For example, TRS at (2,3) with 90 degrees and unit scale decomposes back to (2,3), 90
		/// and (1,1); the magnitudes are never negative.
		/// </summary>
		public static SVGTransform2D DecomposeMatrix(Matrix4x4 matrix) {
			return new SVGTransform2D(new Vector2(matrix[0,3], matrix[1,3]),
			                          Quaternion.LookRotation(new Vector3(matrix[0,2], matrix[1,2], matrix[2,2]), new Vector3(matrix[0,1], matrix[1,1], matrix[2,1])).eulerAngles.z,
			                          new Vector2(new Vector2(matrix[0,0], matrix[1,0]).magnitude, new Vector2(matrix[0,1], matrix[1,1]).magnitude));
		}
	}
}
