// Stand-in for Unity's API: Camera (projection as plain maths on its transform), RectTransformUtility, Ray/Plane, the
// 2D/3D colliders, 3D ray casts against box colliders (Physics), Physics2D (nothing is hit: no 2D physics).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// New cameras here are orthographic, while a camera added in Unity starts in perspective.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float depth;
        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        // The enabled camera tagged "MainCamera"; if the scene has none, a default one is made ("Main Camera" at z = -10).
        public static Camera main
        {
            // Unity gives null when no such camera exists instead of making one.
            get
            {
                foreach (GameObject go in PlayerLoopRunner.AllSceneObjects())
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                        {
                            return c;
                        }
                    }
                }
                GameObject made = new GameObject("Main Camera");
                made.tag = "MainCamera";
                made.transform.position = new Vector3(0f, 0f, -10f);
                return made.AddComponent<Camera>();
            }
        }

        /// <summary>
        /// Here it is always the main camera, while Unity gives the camera now rendering, or null
        /// outside rendering.
        /// </summary>
        public static Camera current
        {
            get { return main; }
        }

        /// <summary>
        /// rect is not applied: aspect and the pixel sizes come from the whole screen, while Unity
        /// uses the camera's viewport rectangle.
        /// </summary>
        public float aspect
        {
            get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        Vector3 ToCamera(Vector3 world)
        {
            return Quaternion.Inverse(transform.rotation) * (world - transform.position);
        }

        Vector3 FromCamera(Vector3 local)
        {
            return transform.rotation * local + transform.position;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = ToCamera(position);
            if (orthographic)
            {
                return new Vector3(p.x / (2f * orthographicSize * aspect) + 0.5f, p.y / (2f * orthographicSize) + 0.5f, p.z);
            }
            float h = p.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * 2f;
            if (h == 0f)
            {
                return new Vector3(0.5f, 0.5f, p.z);
            }
            return new Vector3(p.x / (h * aspect) + 0.5f, p.y / h + 0.5f, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float x = position.x - 0.5f;
            float y = position.y - 0.5f;
            if (orthographic)
            {
                return FromCamera(new Vector3(x * 2f * orthographicSize * aspect, y * 2f * orthographicSize, position.z));
            }
            float h = position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f) * 2f;
            return FromCamera(new Vector3(x * h * aspect, y * h, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }
    }

    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
        public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

        public Vector3 GetPoint(float distance)
        {
            return m_Origin + m_Direction * distance;
        }
    }

    public struct Plane
    {
        Vector3 m_Normal;
        float m_Distance;

        public Plane(Vector3 inNormal, Vector3 inPoint)
        {
            m_Normal = inNormal.normalized;
            m_Distance = -Vector3.Dot(m_Normal, inPoint);
        }

        public Plane(Vector3 inNormal, float d)
        {
            m_Normal = inNormal.normalized;
            m_Distance = d;
        }

        public Vector3 normal { get { return m_Normal; } }
        public float distance { get { return m_Distance; } }

        public bool Raycast(Ray ray, out float enter)
        {
            float vdot = Vector3.Dot(ray.direction, m_Normal);
            float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
            if (Mathf.Approximately(vdot, 0f))
            {
                enter = 0f;
                return false;
            }
            enter = ndot / vdot;
            return enter > 0f;
        }
    }

    public static class RectTransformUtility
    {
        static Plane RectPlane(RectTransform rect)
        {
            return new Plane(rect.rotation * Vector3.back, rect.position);
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            if (cam == null)
            {
                worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z);
                return true;
            }
            Ray ray = cam.ScreenPointToRay(screenPoint);
            Plane plane = RectPlane(rect);
            float enter;
            if (!plane.Raycast(ray, out enter))
            {
                worldPoint = Vector3.zero;
                return false;
            }
            worldPoint = ray.GetPoint(enter);
            return true;
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world;
            if (ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out world))
            {
                localPoint = rect.InverseTransformPoint(world);
                return true;
            }
            localPoint = Vector2.zero;
            return false;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null)
            {
                return new Vector2(worldPoint.x, worldPoint.y);
            }
            return cam.WorldToScreenPoint(worldPoint);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        /// <summary>
        /// A zero-size box at the transform's position here, and Collider2D.bounds does the same,
        /// while Unity gives the world bounds of the collider's shape.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        // axis-aligned in the world (the transform's rotation is not applied)
        public new Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    // 3D ray casts against the scene's active, enabled BoxColliders of the layers in the mask (the nearest is hit).
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (GameObject go in PlayerLoopRunner.AllSceneObjects())
            {
                if (!go.activeInHierarchy || go.layer < 0 || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    float enter;
                    if (box.enabled && box.bounds.IntersectRay(ray, out enter) && enter <= maxDistance && (!found || enter < hitInfo.distance))
                    {
                        // normal is never set and stays zero, while Unity fills in the surface
                        // normal at the hit.
                        hitInfo.point = ray.GetPoint(enter);
                        hitInfo.distance = enter;
                        hitInfo.collider = box;
                        found = true;
                    }
                }
            }
            return found;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;

        public Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Collider2D collider;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            return new RaycastHit2D();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
        {
            return new RaycastHit2D();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D();
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            return new RaycastHit2D();
        }
    }
}
