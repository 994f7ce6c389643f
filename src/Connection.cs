/*
 * Undirected link between two points: equality ignores their order, and the hash sums both point
 * hashes, so (a, b) and (b, a) hash alike and match as dictionary keys.
 */
using System;
using UnityEngine;


namespace Hexagon
{
    public class Connection : IEquatable<Connection>
    {
        public Point point1;
        public Point point2;

        public Connection()
        {

        }

        /// <summary>
        /// Routes through object.Equals, which ends in the override below.
        /// </summary>
        public bool Equals(Connection other)
        {
            return object.Equals(this, other);
        }

        public override bool Equals(object obj)
        {
            // obj is typed as object here, so == is a reference check and the overloaded operator
            // is not entered again.
            if(obj == null || GetType() != obj.GetType())
            {
                return false;
            }
            else
            {
                Connection c = (Connection)obj;
                return (c.point1 == point1 && c.point2 == point2) || (c.point1 == point2 && c.point2 == point1);
            }
        }
        public override int GetHashCode()
        {
            return point1.GetHashCode() + point2.GetHashCode();
        }

        public Color GetColor()
        {
            // Colours multiply per channel, so fills (1, 0.5, 1, 1) and (0.5, 1, 1, 1) give (0.5,
            // 0.5, 1, 1).
            return point1.pointData.GetFillColor() * point2.pointData.GetFillColor();
        }

        public override string ToString()
        {
            return "Connection from " + point1.transform.position.ToString() + " to " + point2.transform.position.ToString();
        }

        /// <summary>
        /// object.Equals takes null on either side, so a null connection compares as null.
        /// </summary>
        public static bool operator ==(Connection c1, Connection c2)
        {
            return object.Equals(c1, c2);
        }
        public static bool operator !=(Connection c1, Connection c2)
        {
            return !object.Equals(c1, c2);
        }
    }
}
