/*
 * Builds the point lists that ghosts fly along. GetPath makes a two-point straight path offset
 * along tGameObject's axes, or hands off to GetRandomPath for three points scattered on a sphere
 * around the world origin. Constraint arrays hold a minimum at index 0 and a maximum at index 1.
 * tGameObject must be assigned before any non-random path is requested.
 */
using UnityEngine;

 public class Pathfinder {

     /// <summary>
     /// Reference frame whose forward, right and up axes place non-random paths.
     /// </summary>
     public static GameObject tGameObject;

    #region Ghost Path

    public static Vector3[] GetPath(int[] distanceConstraint, int[] xConstraint, int[] yConstraint, bool random, bool passThroughOrigin = true)
    {
        if (random)
            return GetRandomPath(distanceConstraint, xConstraint, yConstraint, passThroughOrigin);

        Vector3[] _path = new Vector3[2];
        // The ints convert to floats, so Random.Range returns any value from min to max, not just
        // whole numbers.
        float _distance = GetRandomNo(distanceConstraint[0], distanceConstraint[1]);
        float _horizontalDistance = GetRandomNo(xConstraint[0], xConstraint[1]);
        float _verticalDistance = GetRandomNo(yConstraint[0], yConstraint[1]);

        // For example, distance 10, horizontal 2 and vertical 1 give forward*10 + right*2 + up*1.
        _path[0] = GetFrontPosition(_distance) + GetHorizontalPosition(_horizontalDistance) + GetVerticalPosition(_verticalDistance);

        if (passThroughOrigin)
            _path[1] = Vector3.zero;
        else
            _path[1] = GetHorizontalPosition(_horizontalDistance) + GetVerticalPosition(_verticalDistance);

        return _path;
    }

    static float GetRandomNo(float min, float max)
    {
        return Random.Range(min, max);
    }

    static Vector3 GetFrontPosition(float maxDistance)
    {
        return tGameObject.transform.forward * maxDistance;
    }

    static Vector3 GetHorizontalPosition(float maxDistance)
    {
        return tGameObject.transform.right * maxDistance;
    }

   
    static Vector3 GetVerticalPosition(float maxDistance)
    {
        return tGameObject.transform.up * maxDistance;
    }


    public static Vector3[] GetRandomPath(int[] distanceConstraint, int[] xConstraint, int[] yConstraint, bool passThroughOrigin = true)
    {
        Vector3[] _paths = new Vector3[3];

        for(int i = 0; i < 3; i++)
        {
            // The int Range gives a whole-number radius from the minimum up to one less than the
            // maximum.
            Vector3 _path = Random.onUnitSphere * GetRandomDistance(distanceConstraint);
            _path.y = Mathf.Clamp(_path.y, yConstraint[0], yConstraint[1]);

            // Mirrors z so each point lies on the side the camera faces; a camera forward z of
            // exactly 0 leaves z as it is.
            if(Camera.main.transform.forward.z < 0 && _path.z > 0)
            {
                _path.z = -_path.z;
            }
            else if(Camera.main.transform.forward.z > 0 && _path.z < 0)
            {
                _path.z = -_path.z;
            }

            _paths[i] = _path;
        }

        if (passThroughOrigin)
            _paths[1] = Vector3.zero;

        return _paths;
    }

    public static Vector3 GetRandomDirection()
    {
       

        // The radius is a whole number from 5 to 19; height is then clamped to within 3 units.
        Vector3 _direction = Random.onUnitSphere * GetRandomDistance();
        _direction.y = Mathf.Clamp(_direction.y, -3, 3);
        
        return _direction;
    }


    public static int GetRandomDistance(int[] distanceConstraint)
    {
        return Random.Range(distanceConstraint[0], distanceConstraint[1]);
    }

    public static int GetRandomDistance()
    {

        return Random.Range(5, 20);
    }

    #endregion
}
