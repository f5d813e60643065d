/*
 * Thrown by Election for candidate requests or votes while it is closed.
 */
using System;

namespace Server {

    public class ElectionNotOpenException : Exception {
        public ElectionNotOpenException() : base() {
        }

        public ElectionNotOpenException(String e) : base (e) {
        }
    }
}
